/*
 * Adds a blur effect to the post-processing stack, exposed under "Custom/Blur" and run after the
 * stack. Blur holds the settings and BlurRenderer draws the effect with them. Init must run before
 * Render, since Render needs the shader and property ID that Init caches. Render shrinks the
 * image, blurs it over a number of passes, then copies the result to the destination.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(BlurRenderer), PostProcessEvent.AfterStack, "Custom/Blur", true)]
public sealed class Blur : PostProcessEffectSettings
{
    [Range(0, 2)]
    public IntParameter downsample = new IntParameter { value = 1 };
    [Range(0.0f, 10f)]
    public FloatParameter blurSize = new FloatParameter { value = 0f };
    [Range(0, 4)] 
    public IntParameter blurIterations = new IntParameter {value = 1};
}

public sealed class BlurRenderer : PostProcessEffectRenderer<Blur>
{
    Shader shader;
    int parameterID;

    public override void Init()
    {
        base.Init();
        shader = Shader.Find("Hidden/Blur");
        // The ID is looked up once here so that each frame reuses it instead of looking up the
        // name again.
        parameterID = Shader.PropertyToID("_Parameter");
    }

    public override void Render(PostProcessRenderContext context)
    {
        int iterations = settings.blurIterations.value;
        // With zero iterations the source is copied unchanged and no temporary textures are taken.
        if(iterations == 0)
        {
            context.command.Blit(context.source, context.destination);
            return;
        }
        var cmd = context.command;
        var sheet = context.propertySheets.Get(shader);
        // With downsample 1 the factor is 0.5, so a blur size of 4 sets the parameter to 2.
        float downsample = 1.0f / (1 << settings.downsample);
        float size = settings.blurSize.value;
        sheet.properties.SetFloat(parameterID, size * downsample);
        // Shifting right divides by the same power of two. For example, 1920 with downsample 1
        // becomes 960.
        var w = context.width >> settings.downsample.value;
        var h = context.height >> settings.downsample.value;
        var buffer = RenderTexture.GetTemporary(w, h, 0, context.sourceFormat);
        buffer.filterMode = FilterMode.Bilinear;

        // Pass 0 draws the source into the smaller buffer before any blur pass runs.
        RuntimeUtilities.BlitFullscreenTriangle(cmd, context.source, buffer, sheet, 0);
        for (var i = 0; i < iterations; i++)
        {
            var iterationOffset = i * 1.0f;
            // Each iteration adds its index to the base value, so with a base of 2 the parameter
            // is 2, then 3.
            sheet.properties.SetFloat(parameterID, size * downsample + iterationOffset);
            var buffer2 = RenderTexture.GetTemporary(w, h, 0, context.sourceFormat);
            buffer2.filterMode = FilterMode.Bilinear;
            RuntimeUtilities.BlitFullscreenTriangle(cmd, buffer, buffer2, sheet, 1);
            // Each older buffer is released once it has been read, so only two temporaries are
            // held in each step.
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
            buffer2 = RenderTexture.GetTemporary(w, h, 0, context.sourceFormat);
            buffer2.filterMode = FilterMode.Bilinear;
            RuntimeUtilities.BlitFullscreenTriangle(cmd, buffer, buffer2, sheet, 2);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }
        // The last buffer is scaled back up into the destination and then released.
        context.command.Blit(buffer, context.destination);
        RenderTexture.ReleaseTemporary(buffer);
    }
}
