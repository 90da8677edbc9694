/*
 * Checks the Helper.Animation tweens on shared timings. Tweens builds one object for each kind of
 * tween and pairs it with a measure that maps what the tween changes onto 0 at its start and 1 at
 * its target, so every tween can be checked with the same numbers. The tests play and rewind the
 * tweens while running host time in fixed slices, and check delays, end values, completion
 * callbacks, curves and loops. A separate test drives the circle motion and checks the points it
 * passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Helper.Animation;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Inspector;

// J33: every Helper.Animation tween plays and rewinds after its delay, along its curve, and loops.
public class TweenTests
{
    /// <summary>
    /// No folder is passed, since these tests load no files.
    /// </summary>
    public TweenTests() { Host.Reset(); }

    // Each tween on an object made for it, with how far along its own value shows it to be (0 at the start, 1 at the target).
    static List<Tuple<AnimationBase, Func<float>>> Tweens()
    {
        var list = new List<Tuple<AnimationBase, Func<float>>>();
        // Local helper that pairs each tween with its measure, in the order they are created.
        void Add(AnimationBase a, Func<float> measure) { list.Add(Tuple.Create(a, measure)); }
        Host.Build(() =>
        {
            var canvas = UI("Canvas");
            // The canvas is 1000 by 500; the enter and exit tweens below are measured against 1050
            // on x.
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 500f);

            var group = UI("Group", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            group.alpha = 0f;
            // The alpha starts at 0 and the target is 1, so the alpha itself is the progress; the
            // image, sprite and volume fades follow the same pattern.
            Add(group.gameObject.AddComponent<CanvasFade>().Set("m_target", 1f), () => group.alpha);

            var image = UI("Image", canvas, typeof(Image)).GetComponent<Image>();
            image.color = Color.clear;
            Add(image.gameObject.AddComponent<Fade>().Set("m_target", 1f), () => image.color.a);

            var sprite = new GameObject("Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            sprite.color = Color.clear;
            Add(sprite.gameObject.AddComponent<SpriteRendererFade>().Set("m_target", 1f), () => sprite.color.a);

            var source = new GameObject("Source", typeof(AudioSource)).GetComponent<AudioSource>();
            source.volume = 0f;
            Add(source.gameObject.AddComponent<VolumeFade>().Set("m_target", 1f), () => source.volume);

            var scaled = new GameObject("Scaled");
            // Scale starts at 1 and goes to 3, so progress is (x − 1) / 2; for example x = 2 gives
            // 0.5.
            Add(scaled.AddComponent<Scale>().Set("m_target", new Vector3(3f, 3f, 3f)), () => (scaled.transform.localScale.x - 1f) / 2f);

            var moved = UI("Moved", canvas).GetComponent<RectTransform>();
            Add(moved.gameObject.AddComponent<MoveToUI>().Set("m_target", new Vector2(200f, 0f)), () => moved.anchoredPosition.x / 200f);

            var entering = UI("Entering", canvas).GetComponent<RectTransform>();
            // The measure is 0 at x = 1050 and 1 at x = 0, so the test expects this tween to come
            // in from 1050 and stop at 0; the exit tween below is measured the other way round.
            Add(entering.gameObject.AddComponent<EnterFromRightUI>(), () => 1f - entering.anchoredPosition.x / 1050f);

            var leaving = UI("Leaving", canvas).GetComponent<RectTransform>();
            Add(leaving.gameObject.AddComponent<ExitToRightUI>(), () => leaving.anchoredPosition.x / 1050f);
        });
        // Timing is set after Build, on every tween: a 0.5 s duration after a 0.25 s delay, so a
        // play ends at 0.75 s.
        foreach (var tween in list) tween.Item1.Set("m_duration", 0.5f).Set("m_delay", 0.25f);
        return list;
    }

    [Fact]
    public void EveryTweenWaitsItsDelayThenPlaysToItsTargetAndRewindsToItsStart()
    {
        var tweens = Tweens();
        int done = 0;
        foreach (var tween in tweens) tween.Item1.Play(() => done++);
        // At 0.2 s the 0.25 s delay is not over, so every value is still at its start.
        Host.Run(0.2f);
        foreach (var tween in tweens) Assert.Equal(0f, tween.Item2(), 3);
        // By 0.8 s in total, which is past 0.75 s, each tween has reached its target and called
        // its callback once.
        Host.Run(0.6f);
        foreach (var tween in tweens) Assert.Equal(1f, tween.Item2(), 3);
        Assert.Equal(tweens.Count, done);

        // Rewind waits the same delay, so at 0.2 s the values are still at 1, and by 0.8 s they
        // are back at 0 with every callback undone.
        foreach (var tween in tweens) tween.Item1.Rewind(() => done--);
        Host.Run(0.2f);
        foreach (var tween in tweens) Assert.Equal(1f, tween.Item2(), 3);
        Host.Run(0.6f);
        foreach (var tween in tweens) Assert.Equal(0f, tween.Item2(), 3);
        Assert.Equal(0, done);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TweensFollowTheirCurveAndLoopAfterTheirLoopDelay()
    {
        var tweens = Tweens();
        AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        int loops = 0;
        // With no delay, a 1 s play on an ease-in-out curve, a loop and a 0.5 s pause between
        // passes, one pass plus its pause takes 1.5 s.
        var settings = new Hashtable { { "Duration", 1f }, { "Curve", curve }, { "Delay", 0f }, { "Type", AnimationBase.Type.Loop }, { "Loop Delay", 0.5f } };
        foreach (var tween in tweens)
        {
            tween.Item1.Initialize(settings);
            tween.Item1.Play(() => loops++);
        }
        Host.Run(0.25f);
        // A quarter of the way in, each value matches the curve at 0.25 rather than a straight
        // line.
        foreach (var tween in tweens) Assert.Equal(curve.Evaluate(0.25f), tween.Item2(), 2);
        Host.Run(0.8f);
        // At 1.05 s the first pass has ended, so each tween has called back once and sits at 1.
        Assert.Equal(tweens.Count, loops);
        foreach (var tween in tweens) Assert.Equal(1f, tween.Item2(), 3);
        // At 1.75 s the second pass started at 1.5 s and is 0.25 s in, so values match the curve
        // at 0.25 again; only one decimal is required here.
        Host.Run(0.7f);
        foreach (var tween in tweens) Assert.Equal(curve.Evaluate(0.25f), tween.Item2(), 1);
        // At 2.75 s the second pass, which ended at 2.5 s, has called back too, so the count
        // doubles.
        Host.Run(1f);
        Assert.Equal(2 * tweens.Count, loops);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ATweenTurnedBackOnItsWayGoesBackAtOnceWithoutItsDelay()
    {
        var tweens = Tweens();
        var tween = tweens[0];
        int done = 0;
        // A zero duration ends at once.
        tweens[1].Item1.Set("m_duration", 0f).Set("m_delay", 0f).Play(() => done++);
        Host.Step();
        Assert.Equal(1f, tweens[1].Item2());
        Assert.Equal(1, done);
        // The canvas-group fade keeps its 0.25 s delay and 0.5 s duration, so after 0.5 s it is
        // half done, about 0.5.
        tween.Item1.Play();
        Host.Run(0.5f);
        float halfway = tween.Item2();
        Assert.InRange(halfway, 0.4f, 0.6f);
        // One step after the rewind the value must already drop, which shows the reversal skips
        // the delay.
        tween.Item1.Rewind();
        Host.Step();
        Assert.True(tween.Item2() < halfway);
        // Only about half the path is left to undo, roughly 0.25 s of the 0.5 s duration, so 0.3 s
        // brings it back to 0.
        Host.Run(0.3f);
        Assert.Equal(0f, tween.Item2(), 3);
    }

    /// <summary>
    /// Compares within 0.01 and names both vectors in the failure message.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) { Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

    [Fact]
    public void ACircleMotionGoesRoundFromItsStartInItsDirection()
    {
        RectTransform[] dots = new RectTransform[2];
        Host.Build(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                dots[i] = UI("Dot" + i).GetComponent<RectTransform>();
                // Both dots start at (10, 0) on a 10-unit circle with a 1 s turn; dot i gets
                // direction value i, so the two go round opposite ways.
                dots[i].gameObject.AddComponent<CircleMotionUI>().Set("m_radius", 10f).Set("m_startAt", CircleMotionUI.StartAt.Right)
                       .Set("m_direction", (CircleMotionUI.Direction)i).Set("m_duration", 1f);
            }
        });
        foreach (RectTransform dot in dots) dot.GetComponent<CircleMotionUI>().Play();
        Host.Run(0.25f);
        // After a quarter turn, direction 0 is at (0, -10) and direction 1 is at (0, 10).
        Near(new Vector2(0f, -10f), dots[0].anchoredPosition);
        Near(new Vector2(0f, 10f), dots[1].anchoredPosition);
        Host.Run(0.8f);
        // At 1.05 s direction 0 has made a full turn back to its start.
        Near(new Vector2(10f, 0f), dots[0].anchoredPosition);
        foreach (RectTransform dot in dots) dot.GetComponent<CircleMotionUI>().Rewind();
        Host.Run(0.5f);
        // Half a second after the rewind, direction 1 is at the opposite point of the circle,
        // (-10, 0).
        Near(new Vector2(-10f, 0f), dots[1].anchoredPosition);
        Assert.Empty(Host.Errors);
    }
}
