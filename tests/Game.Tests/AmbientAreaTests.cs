/*
 * Tests three components that drive audio from positions. AreaManager sets one looping source per
 * area type from the AreaMarker radii around the Player-tagged object. The SetAudioAreasSizes FSM
 * action grows or sets marker radii. MusicVoyage picks a forward or backward track from how an
 * object moves along a BezierSpline path. Source builds a source for a 30-second clip with
 * playOnAwake off, and Marker places a marker on the x axis.
 */
using System.Collections.Generic;
using Frankenstein.PlayMaker.Actions;
using Helper.Bezier;
using StandIn;
using UnityEngine;
using Xunit;
using static AudioWorld;

// J17: ambient sounds set by where the player is: area markers, their sizes, and music along a path.
public class AmbientAreaTests
{
    readonly AudioClip m_loop = new AudioClip("ambience", 30f);

    public AmbientAreaTests() { Host.Reset(); }

    /// <summary>
    /// playOnAwake is off so that any playing the tests assert comes from the component under test.
    /// </summary>
    AudioSource Source(GameObject go)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = m_loop;
        source.playOnAwake = false;
        return source;
    }

    static AreaMarker Marker(string type, float x, float radius)
    {
        var marker = new GameObject(type).AddComponent<AreaMarker>();
        marker.areaType = type;
        marker.radius = radius;
        marker.transform.position = new Vector3(x, 0f, 0f);
        return marker;
    }

    [Fact]
    public void TheAreaManagerSetsEachAreaTypesVolumeFromTheMarkersAroundThePlayer()
    {
        Transform player = null;
        AreaManager.Area[] areas = null;
        Host.Build(() =>
        {
            player = new GameObject("Player") { tag = "Player" }.transform;
            var manager = new GameObject("Areas").AddComponent<AreaManager>();
            manager.areas = areas = new[]
            {
                new AreaManager.Area { areaType = "Beach", source = Source(new GameObject("Beach sound")) },
                new AreaManager.Area { areaType = "Forest", source = Source(new GameObject("Forest sound")) },
            };
            Marker("Beach", 0f, 10f);
            Marker("Beach", 12f, 4f);
            // The curve maps a raw share of 0.5 to full volume, so this marker is louder than its
            // distance alone gives.
            Marker("Forest", 9f, 4f).progressAdjustment = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        });
        float[] VolumesAt(float x)
        {
            player.position = new Vector3(x, 0f, 0f);
            Host.Step();
            return new[] { areas[0].source.volume, areas[1].source.volume };
        }
        // At x = 5 the beach marker at 0 gives 1 - 5/10 = 0.5, and the forest marker, 4 away with
        // radius 4, gives 0. At x = 11 the beach marker at 12 gives 1 - 1/4 = 0.75 while the one
        // at 0 adds nothing, and the forest share 1 - 2/4 = 0.5 becomes 1 through the curve.
        Assert.Equal(new[] { 0.5f, 0f }, VolumesAt(5f));
        Assert.True(areas[0].source.isPlaying && areas[1].source.isPlaying && areas[0].source.loop);
        Assert.Equal(new[] { 0.75f, 1f }, VolumesAt(11f));
        Assert.Equal(new[] { 0f, 0f }, VolumesAt(-20f));
    }

    [Fact]
    public void SetAudioAreasSizesGrowsMarkersFromNothingToTheirSizeOrSetsAGivenOne()
    {
        AreaMarker grown = null, set = null;
        PlayMakerFSM fsm = Host.Build(() =>
        {
            grown = Marker("Cave", 0f, 6f);
            set = Marker("Cave", 20f, 6f);
            PlayMakerFSM f = Fsm(("Idle", null));
            // Both actions run on entering Open: the first grows its marker to its own size over
            // one second, the second sets its marker to 2 at once.
            f.AddState("Open", new SetAudioAreasSizes { markers = new[] { grown }, useActualSize = true, time = 1f },
                               new SetAudioAreasSizes { markers = new[] { set }, targetSize = 2f });
            f.AddTransition("Idle", "OPEN", "Open");
            return f;
        });
        Host.Frames(2);
        // Before Open is entered, the marker under useActualSize already reads 0 while the other
        // keeps 6.
        Assert.Equal(new[] { 0f, 6f }, new[] { grown.radius, set.radius });

        fsm.SendEvent("OPEN");
        Assert.Equal(2f, set.radius);
        Host.Run(0.5f);
        Assert.InRange(grown.radius, 2.5f, 3.5f);
        Host.Run(0.6f);
        Assert.Equal(6f, grown.radius, 3);
    }

    [Fact]
    public void MusicVoyageFadesInTheTrackOfTheDirectionThePathMovesAndPausesTheOther()
    {
        Transform boat = null;
        MusicVoyage music = null;
        Host.Build(() =>
        {
            var path = new GameObject("Path");
            var spline = path.AddComponent<BezierSpline>();
            // Four collinear points give one cubic segment, here a straight line from 0 to 9 along
            // x.
            Set(spline, "m_points", new List<Vector3> { Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(6f, 0f, 0f), new Vector3(9f, 0f, 0f) });
            Set(spline, "m_modes", new List<BezierControlPointMode> { BezierControlPointMode.Free, BezierControlPointMode.Free });
            var controller = path.AddComponent<PathAnimationController>();
            Set(controller, "m_animations", new AnimationLogic[0]);
            controller.agent = boat = new GameObject("Boat").transform;
            music = new GameObject("Music").AddComponent<MusicVoyage>();
            music.path = controller;
            music.fadingType = MusicVoyage.FadingType.Volume;
            music.normalised = true;
            music.sourceForward = Source(music.gameObject);
            music.sourceBackward = Source(new GameObject("Backward"));
        });
        // Moves the boat by speed units per second along x, one host frame at a time.
        void Sail(float seconds, float speed)
        {
            for (float t = 0f; t < seconds; t += Host.FrameTime)
            {
                boat.position += new Vector3(speed * Host.FrameTime, 0f, 0f);
                Host.Step();
            }
        }
        Sail(0.5f, 3f);
        Assert.Equal(MusicVoyage.movingState.Forward, music.state);
        // Half a second into the forward move, the forward track is about half way up.
        Assert.InRange(music.sourceForward.volume, 0.45f, 0.55f);
        Assert.False(music.sourceBackward.isPlaying);

        Sail(1f, 3f);
        Sail(0.1f, -3f);
        Assert.Equal(MusicVoyage.movingState.Backward, music.state);
        Assert.InRange(music.sourceBackward.time, 15f, 16f);
        Sail(1f, -3f);
        // After a second of moving backward, the forward track sits at 0 and is paused, and the
        // backward one is at full volume.
        Assert.Equal(new[] { 0f, 1f }, new[] { music.sourceForward.volume, music.sourceBackward.volume });
        Assert.False(music.sourceForward.isPlaying);

        // A boat held still for 1.1 seconds counts as standing, and the backward track is stopped.
        Sail(1.1f, 0f);
        Assert.Equal(MusicVoyage.movingState.Standing, music.state);
        Assert.False(music.sourceBackward.isPlaying);

        // Pitch mode holds the volume and fades the pitch in.
        music.fadingType = MusicVoyage.FadingType.Pitch;
        Sail(0.5f, 3f);
        Assert.Equal(1f, music.sourceForward.volume);
        Assert.InRange(music.sourceForward.pitch, 0.45f, 0.55f);
    }
}
