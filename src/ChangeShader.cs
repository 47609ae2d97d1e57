using UnityEngine;

/// <summary>
/// Puts the shader for a media format mode ("NORMAL_3D_LR", "FULL_3D_LR", "NORMAL_3D_TB",
/// "FULL_3D_TB") on this object's material. XBaseViewPlugin calls Change with the web texture's
/// size.
/// </summary>
public class ChangeShader : MonoBehaviour
{
    public void Change(string mode, int width, int height)
    {
        GetComponent<MeshRenderer>().material.shader = Shader.Find(mode);
    }
}
