/*
 * Full-screen post effect that also runs in edit mode and the Scene view. Each rendered frame is
 * blitted through a material built from the shader, and the public fields are pushed as shader
 * properties every frame so inspector edits show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
[ImageEffectAllowedInSceneView]
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material material;
    public float redShift = 1.043f;
    public float blueShift = 1.042f;
    public float greenShift = 1.038f;
    public float par0 = 1.07f;
    public float par1 = 0.01f;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material == null)
        {
            // Built on the first render after enabling, and flagged so it is neither shown in the
            // hierarchy nor saved with the scene.
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }

        material.SetFloat("_redShift", redShift);
        material.SetFloat("_blueShift", blueShift);
        material.SetFloat("_greenShift", greenShift);
        material.SetFloat("_barrel", par0);
        material.SetFloat("_alpha", par1);
        Graphics.Blit(source, destination, material);
    }

    void OnDisable()
    {
        if (material)
            DestroyImmediate(material);
    }
}
