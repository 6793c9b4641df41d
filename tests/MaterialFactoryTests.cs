/*
 * Checks that the material factory hands out one shared material per shader name. Each material is
 * named from the shader's last path segment and marked DontSave. An unknown shader throws but does
 * not block a later registration. Dispose destroys the materials, and the next Get builds new
 * ones.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class MaterialFactoryTests
{
    [Fact]
    public void OneMaterialPerShaderNameUntilDispose()
    {
        PlayerLoop.Reset();
        Shader.Register("Hidden/PostFX/Bloom");
        MaterialFactory factory = new MaterialFactory();

        Material bloom = factory.Get("Hidden/PostFX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/PostFX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);

        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/PostFX/Missing"));
        Shader.Register("Hidden/PostFX/Missing");
        Material late = factory.Get("Hidden/PostFX/Missing");
        Assert.Equal("PostFX - Missing", late.name);

        factory.Dispose();
        PlayerLoop.RunFrame();
        // Unity's overloaded == reports destroyed objects as null, so this passes only after the
        // frame that follows Dispose has run.
        Assert.True(bloom == null && late == null);
        Assert.NotSame(bloom, factory.Get("Hidden/PostFX/Bloom"));
    }
}
