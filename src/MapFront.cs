/*
 * Controls a front panel: a base image, a floor number built from tens, units and suffix
 * renderers, a name plate, and a title image with version and counter text. SetTex and SetVer
 * store state that View reads, so they should come before View; FadeStart plus repeated Fade calls
 * show the panel and hide it after a countdown.
 */
using UnityEngine;

public class MapFront : MonoBehaviour
{
    public Renderer Base;

    public Collider Col;

    public Tex Tex;
    public Renderer M_10;
    public Renderer M_1;
    public Renderer M_F;
    public Renderer Name;
    public Renderer Tittle;
    public TextMesh Ver;
    public TextMesh Counter;

    string ver_data = string.Empty;

    int fade_time;

    int tex_id;
    int tex_id2;

    bool tittle_force_view;

    public void View(bool view)
    {
        Base.enabled = view;
        Col.enabled = view;
        // The tens digit appears only from floor 10; base cell 0 hides all digits and cell 2 hides
        // units and suffix, and cell 0 also lifts the name 0.12.
        M_10.enabled = view && tex_id != 0 && Save.data.player_f_layer >= 10 ? true : false;
        M_1.enabled = view && tex_id != 0 && tex_id != 2 ? true : false;
        M_F.enabled = view && tex_id != 0 && tex_id != 2 ? true : false;


        Name.enabled = view && tex_id2 != -1 ? true : false;
        // The title shows when the name cell is -1 or ViewTittle forced it, and a forced title
        // shows even when view is false.
        Tittle.enabled = view && tex_id2 == -1 || tittle_force_view ? true : false;
        Ver.text = view && tex_id2 == -1 ? "Ver " + ver_data : string.Empty;

        Counter.text = tittle_force_view ? Save.data.restert_counter.ToString() : string.Empty;

        // Single-digit floors shift the units and suffix right by 0.045.
        M_1.transform.localPosition = new Vector3(Save.data.player_f_layer >= 10 ? 0 : 0.045f, 0, 0);
        M_F.transform.localPosition = new Vector3(Save.data.player_f_layer >= 10 ? 0 : 0.045f, 0, 0);
        Name.transform.localPosition = new Vector3(0, tex_id != 0 ? 0 : 0.12f, 0);

        SetFloar();
    }

    public void ViewTittle(bool view)
    {
        tittle_force_view = view;
        Tittle.enabled = view;
    }

    public void SetTex(int num, int num2)
    {
        Tex.Set(Base, num, true, 484.0f, 512.0f, 2);

        Tex.Set(Name, num2, false, -352f, 96f, 10);

        tex_id = num;
        tex_id2 = num2;
    }

    public void SetVer(string data)
    {
        ver_data = data;
    }

    public void SetFloar()
    {
        // Floor 23 gives tens cell 2 and units cell 3; the suffix always uses cell 10.
        Tex.Set(M_10, Mathf.FloorToInt(Save.data.player_f_layer / 10), false, 120.0f, 78.0f, 10);
        Tex.Set(M_1, Save.data.player_f_layer % 10, false, 120.0f, 78.0f, 10);
        Tex.Set(M_F, 10, false, 120.0f, 78.0f, 11);

    }

    public void Fade()
    {
        // FadeStart sets 80, so the countdown reaches -1 after 81 calls and the panel is hidden
        // from the 82nd call on.
        if (fade_time < 0)
        {
            View(false);
        }
        else
        {
            fade_time--;
        }
    }

    public void FadeStart()
    {
        fade_time = 80;
        View(true);
    }

    public void SetTittle(int num)
    {
        Tex.Set(Tittle, num, false, 705f, 384f, 2);
    }

    public bool CheckView()
    {
        return tittle_force_view;
    }

    public void AnimeTittle(float rate)
    {
        // A rate from 0 to 1 covers one sine cycle, so the title scale swings between 1.0 and 1.2.
        rate = rate * 2 * Mathf.PI;
        Tittle.transform.localScale = new Vector3(1.1f + 0.1f * Mathf.Sin(rate), 1.1f + 0.1f * Mathf.Sin(rate), 1);
    }
}
