/*
 * Samples a grid of screen points inside a UI rectangle and reports through a callback whether
 * their average brightness reaches a threshold. IsLightEnough only queues a request as a profile.
 * OnRenderImage runs after this camera renders. It copies the frame to the screen and, only when
 * requests are pending, reads the whole screen into a texture once. It then evaluates every queued
 * profile and empties the queue. Callbacks therefore arrive during a later render, never inside
 * IsLightEnough.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Component to find the brightness of pixels in the screen 
/// (this component is attached to the camera rendering the scene)
/// </summary>
public class AnalyseScreenPixels : MonoBehaviour
{
    /// <summary>
    /// One pending request: the sample points as fractions of the screen, the callback to answer,
    /// and the brightness threshold to compare against.
    /// </summary>
    public class AnalyserProfile
    {
        #region Properties

        public UnityAction<bool> callback;
        public List<Vector2> pixelsToAnalyse;
        public int width;
        public float minimumLightAverage = 0.2f;

        #endregion

        public AnalyserProfile(UnityAction<bool> _callback, AnalyseScreenPixels owner, List<Vector2> pixels)
        {
            pixelsToAnalyse = pixels;
            callback = _callback;
            // The threshold is copied when the request is made, so changing the owner's
            // minimumLightAverage afterwards does not affect requests already queued.
            minimumLightAverage = owner.minimumLightAverage;
        }
    }

    #region Fields

    static AnalyseScreenPixels _analyser;
    public static AnalyseScreenPixels analyser
    {
        get
        {
            // Awake normally sets the instance; this fallback looks on the main camera when the
            // getter is used before that.
            if (_analyser == null)
                _analyser = Camera.main.GetComponent<AnalyseScreenPixels>();
            return _analyser;
        }
        set
        {
            _analyser = value;
        }
    }
    public static readonly Color darkColor = new Color(darkGray, darkGray, darkGray);
    public static readonly Color lightColor = new Color(lightGray, lightGray, lightGray);
    private Texture2D texture;
    private int widht;
    private int height;
    private Rect screenRect;
    private List<AnalyserProfile> profiles = new List<AnalyserProfile>();

    // pixels
    private const float darkGray = 0;
    private const float lightGray = 0.99f;

    public float minimumLightAverage = 0.2f;

    #endregion

    #region Methods

    void Awake()
    {
        _analyser = this;
        widht = Screen.width;
        height = Screen.height;
        screenRect = new Rect(0, 0, widht, height);
        // Dimensions are captured once here; ReadPixels uses screenRect and AnalyseImage scales
        // the fractional points by these same stored values.
        texture = new Texture2D(widht, height, TextureFormat.RGB24, false);
    }

    public void IsLightEnough(UnityEngine.Events.UnityAction<bool> callback, RectTransform rectTransform, RectTransform canvasTr, int precision = 16)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so index 0 is the grid origin and index 2 the opposite corner.
        float startX = corners[0].x;
        float startY = corners[0].y;

        Bounds rectBounds = new Bounds();
        rectBounds.SetMinMax(corners[0], corners[2]);

        List<Vector2> pixelsToAnalyse = new List<Vector2>();

        // Takes precision × precision samples, e.g. 256 with the default 16. The step is
        // size/precision, so samples run from the left and bottom edges to one step short of the
        // right and top edges.
        for (int x = 0; x < precision; x++)
            for (int y = 0; y < precision; y++)
            {

                Vector3 p = new Vector3(startX + x * rectBounds.size.x / precision, startY + y * rectBounds.size.y / precision, 0);

                // Stored as fractions, e.g. x = 480 on a 1920-wide screen gives 0.25, which
                // AnalyseImage turns back into a pixel column.
                pixelsToAnalyse.Add(new Vector2(p.x / Screen.width, p.y / Screen.height));
            }

        profiles.Add(new AnalyserProfile(callback, this, pixelsToAnalyse));
    }

    /// <summary>
    /// Blit comes first so the frame reaches the screen even when nothing is queued.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Copy source to destination => screen
        Graphics.Blit(source, destination);

        // if no process to do return
        if (profiles.Count == 0)
            return;

        // grab the screen into the texture
        texture.ReadPixels(screenRect, 0, 0);
        texture.Apply();
        
        for (int i = 0; i < profiles.Count; i++)
            AnalyseImage(profiles[i]);

        // Clearing after the loop answers each request exactly once.
        profiles.Clear();
    }

    private void AnalyseImage(AnalyserProfile profile)
    {
        Vector3 colorMoy = Vector3.zero;

        for (int i = 0; i < profile.pixelsToAnalyse.Count; i++)
        {
            // Fraction times stored size is truncated to an integer pixel index.
            Color pixel = texture.GetPixel((int)(widht * profile.pixelsToAnalyse[i].x), (int)(height * profile.pixelsToAnalyse[i].y));
            colorMoy.x += pixel.r;
            colorMoy.y += pixel.g;
            colorMoy.z += pixel.b;
        }

        // With an empty point list (precision 0) this divides by zero and gives NaN. NaN never
        // compares below the threshold, so the callback receives true.
        colorMoy /= profile.pixelsToAnalyse.Count;

        // Average of the three channel means, e.g. r 0.3, g 0.1, b 0.2 gives 0.2, which is not
        // below the default 0.2, so the answer is true.
        float colorMean = (colorMoy.x + colorMoy.y + colorMoy.z) / 3.0f;

        if (colorMean < profile.minimumLightAverage)
        {
            profile.callback.Invoke(false);
            return;
        }

        profile.callback.Invoke(true);
    }

    void SaveAsDebug(Color[,] colors)
    {
    }

    #endregion
}
