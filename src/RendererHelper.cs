/*
 * Reassigns each material's shader to the one Shader.Find returns for the same shader name. It
 * does this for one object alone, for an object and its active descendants, or for the leaves of a
 * hierarchy.
 */
using UnityEngine;

public class RendererHelper 
{
    public RendererHelper ()
    {
    }

    // internal recursion
    public static void SetShader(GameObject go)
    {
        // check Renderer component
        Component [] comRenderArray = go.GetComponentsInChildren(typeof(Renderer));
        // Reading Renderer.material gives each renderer its own material instance, so the shared
        // material asset is left untouched.
        for(int i=0; i < comRenderArray.Length; ++i)
        {
            Material mat = 	((Renderer)comRenderArray[i]).material;
            if (null != mat) {
                mat.shader = Shader.Find(mat.shader.name);
            }   
        }

        // check SkinnedMeshRenderer component
        Component [] comSMRArray = go.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        // SkinnedMeshRenderer derives from Renderer, so these components were already matched by
        // the loop above.
        for(int i=0; i < comSMRArray.Length; ++i)
        {
            Material mat = ((SkinnedMeshRenderer)comSMRArray[i]).material;
            if (null != mat) {
                mat.shader = Shader.Find(mat.shader.name);
            }
        }
    }

    // Set renderer shader that GameObject has it.
    public static void SetShaderWithoutChildren(GameObject go)
    {
        // Get Renderer component
        Renderer comRenderPtr = go.GetComponent<Renderer>();
        // Each component is optional; a missing component or a null material is skipped.
        if(null != comRenderPtr)
        {
            Material mat = comRenderPtr.material;
            if(null != mat)
            {
                mat.shader = Shader.Find(mat.shader.name);
            }
        }

        // Get SkinnedMeshRenderer component
        SkinnedMeshRenderer comSMRPtr = go.GetComponent<SkinnedMeshRenderer>();
        if(null != comSMRPtr)
        {
            Material mat = comSMRPtr.material;
            if(null != mat)
            {
                mat.shader = Shader.Find(mat.shader.name);
            }
        }
    }

    // external
    public static void SetShaderRecursively(GameObject go)
    {
        Transform transform = go.GetComponent<Transform>();
        // Only objects with no children are passed to SetShader; an object that has children is
        // only recursed into.
        if (transform.childCount == 0)
        {
            SetShader(transform.gameObject);
        }

        // Set shader of children
        for (int i=0; i<transform.childCount; ++i) 
        {
            SetShaderRecursively(transform.GetChild(i).gameObject);
        }
    }
}
