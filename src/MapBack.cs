/*
 * Shows or hides one background renderer and passes its texture cell to Tex.Set.
 */
using UnityEngine;

public class MapBack : MonoBehaviour
{
    public Renderer Base;

    public Tex Tex;

    public void View(bool view)
    {
        Base.enabled = view;
    }

    public void SetTex(int num)
    {
        Tex.Set(Base, num, true, 484.0f, 512.0f, 2);
    }
}
