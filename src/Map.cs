/*
 * Drives a grid of six renderer rows, gathered once from named child objects, whose visibility,
 * colour and texture cell are set from a flat list of per-row data and then animated step by step.
 * Awake fills MapData seven slots per row and must run before View or Anime, which index it by row
 * times MapDataWide. View reads eight values per row, toggles and tints each slot, and records the
 * top row's marker code in tresure_id, event_id and the Mes list. Anime then bobs and squashes the
 * marker and enemy renderers, using anime_count_3 as a smoothed height offset shared between its
 * branches.
 */
using UnityEngine;
using System.Collections;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Sibling component fetched in Awake; every texture change in this class goes through its Set
    /// method.
    /// </summary>
    Tex Tex;
    /// <summary>
    /// Same renderer as the top row's marker slot (index 32 in MapData); Anime reads its enabled
    /// flag to decide whether anime_count_3 rises or resets to zero.
    /// </summary>
    Renderer fukidashi;
    public int id;

    /// <summary>
    /// Sine-motion counters: 0 for the top-row marker, 1 and 2 for the enemy slots of rows 0 and 2.
    /// anime_count_3 is a smoothed value rather than a counter.
    /// </summary>
    int anime_count_0;
    int anime_count_1;
    int anime_count_2;
    float anime_count_3;

    /// <summary>
    /// Set by Anime when field_action is "gate_none"; it drops the marker 20 units out of place and
    /// makes GetFukidashiID report -1.
    /// </summary>
    bool fukidashi_off;

    /// <summary>
    /// Flat table of renderers, MapDataWide per row, in the order Awake adds them; null entries
    /// keep every row the same width so row * 7 + column stays valid. Columns are main, sub, sub2,
    /// sub3, enemy or marker, sub4, sub5.
    /// </summary>
    ArrayList MapData = new ArrayList();

    /// <summary>
    /// Row width of MapData; View's row count is MapData.Count / 7, which is 6 with the 42 entries
    /// Awake adds.
    /// </summary>
    int MapDataWide = 7;

    /// <summary>
    /// Pairs of (position, code) in slots 0–1 and 2–3. View only writes the second pair, because
    /// mes_count is 1 when the top row is reached.
    /// </summary>
    ArrayList Mes = new ArrayList();
    /// <summary>
    /// Both are reset to -1 at the start of each View call and then set from the top row's data.
    /// </summary>
    int tresure_id = -1;
    int event_id = -1;

    void Awake()
    {
        // Rows are added in a fixed order that View relies on: map_box_4, map_box_3, map_box_1,
        // map_box_2, top, bottom. Each named child must exist, since GetComponent is called on the
        // FindChild result without a check.
        Transform map_box = transform.FindChild("map_box_4");

        Transform object_obj = map_box.transform.FindChild("main");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub2");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub3");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("enemy");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub4");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub5");
        MapData.Add(object_obj.GetComponent<Renderer>());

        map_box = transform.FindChild("map_box_3");

        object_obj = map_box.transform.FindChild("main");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub2");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub3");
        MapData.Add(object_obj.GetComponent<Renderer>());

        // map_box_3 has no enemy child, so its column 4 is null and View skips it.
        MapData.Add(null);

        object_obj = map_box.transform.FindChild("sub4");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub5");
        MapData.Add(object_obj.GetComponent<Renderer>());

        map_box = transform.FindChild("map_box_1");

        object_obj = map_box.transform.FindChild("main");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub2");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub3");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("enemy");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub4");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub5");
        MapData.Add(object_obj.GetComponent<Renderer>());

        map_box = transform.FindChild("map_box_2");

        object_obj = map_box.transform.FindChild("main");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub2");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub3");
        MapData.Add(object_obj.GetComponent<Renderer>());

        MapData.Add(null);

        object_obj = map_box.transform.FindChild("sub4");
        MapData.Add(object_obj.GetComponent<Renderer>());

        object_obj = map_box.transform.FindChild("sub5");
        MapData.Add(object_obj.GetComponent<Renderer>());

        // The top box fills only column 0 with its own renderer and column 4 with center_mark; the
        // nulls keep the row seven wide.
        map_box = transform.FindChild("map_box_top");

        MapData.Add(map_box.GetComponent<Renderer>());

        MapData.Add(null);
        MapData.Add(null);
        MapData.Add(null);

        object_obj = map_box.transform.FindChild("center_mark");
        MapData.Add(object_obj.GetComponent<Renderer>());
        fukidashi = object_obj.GetComponent<Renderer>();
        MapData.Add(null);
        MapData.Add(null);

        // The bottom row holds only its box renderer in column 0; its texture is settled at the
        // end of View's loop.
        map_box = transform.FindChild("map_box_bottm");

        MapData.Add(map_box.GetComponent<Renderer>());

        MapData.Add(null);
        MapData.Add(null);
        MapData.Add(null);
        MapData.Add(null);
        MapData.Add(null);
        MapData.Add(null);

        Tex = GetComponent<Tex>();

        // Two placeholder (position, code) pairs so View can assign Mes[2] and Mes[3] by index.
        Mes.Add(new Vector3(0, 0, 0));
        Mes.Add(0);
        Mes.Add(new Vector3(0, 0, 0));
        Mes.Add(0);
    }

    /// <summary>
    /// ViewSet holds eight entries per row (48 for six rows), or is null for defaults: entry 0 is
    /// an int code, entries 1–4 Colors, entries 5–7 ints. With turn_on true the main, sub and icon
    /// slots keep their previous state and only the enemy or marker slots and the bottom texture
    /// are refreshed. rot is a Y angle in degrees; rotated renderers face rot + 180.
    /// </summary>
    public void View(ArrayList ViewSet, int set_id, float rot, bool turn_on, bool field_mode_on)
    {
        id = set_id;

        Renderer obj;
        int now_data = -1;
        int now_data2 = -1;
        int now_come = -1;
        int now_come_see = -1;
        int now_wall_six_four = -1;
        int mes_count = 0;
        int fukidashi_data = 0;

        Color obj_col;

        // Cleared each call, so they stay -1 when the top row's marker slot is null.
        tresure_id = -1;
        event_id = -1;

        for (int i = 0; i < MapData.Count / MapDataWide; i++)
        {
            // The row code packs two numbers: its last digit is now_data and the rest is
            // now_come_see. For code 123, now_data is 3 and now_come_see is 12; code -1 gives
            // now_data -1, which hides the main slot. With a null ViewSet the defaults are 0, 0,
            // -1 and 0.
            now_data = (ViewSet == null) ? 0 : ((int)ViewSet[i * 8]) % 10;
            now_data2 = (ViewSet == null) ? 0 : ((int)ViewSet[(i * 8) + 6]);
            now_come = (ViewSet == null) ? -1 : ((int)ViewSet[(i * 8) + 7]);
            now_come_see = (ViewSet == null) ? 0 : Mathf.FloorToInt((int)ViewSet[i * 8] / 10);
            now_wall_six_four = (ViewSet == null) ? 0 : ((int)ViewSet[i * 8]) % 100;

            if (!turn_on)
            {
                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 1];

                obj = (Renderer)MapData[(i * MapDataWide)];
                obj.enabled = now_data == -1 ? false : true;
                obj.material.color = obj_col;

                // Row 4 (the top box) gets different Tex.Set arguments from the other rows; the
                // bottom row's texture set here is overwritten at the end of the loop.
                if (i == MapData.Count / MapDataWide - 2)
                {
                    Tex.Set(obj, field_mode_on ? 1 : 0, true, 256.0f, 256.0f, 2);
                }
                else
                {
                    Tex.Set(obj, field_mode_on ? 3 : 0, true, 512.0f, 512.0f, 4);
                }

                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 2];

                obj = (Renderer)MapData[(i * MapDataWide) + 1];
                if (obj != null)
                {
                    // Digit 2 shows main, sub and sub2, digit 1 shows main and sub, digit 0 only
                    // main.
                    obj.enabled = now_data >= 1 ? true : false;
                    obj.material.color = obj_col;

                    if (i == MapData.Count / MapDataWide - 2)
                    {
                        Tex.Set(obj, field_mode_on ? 1 : 0, true, 256.0f, 256.0f, 2);
                    }
                    else
                    {
                        Tex.Set(obj, field_mode_on ? 3 : 0, true, 512.0f, 512.0f, 4);
                    }
                }

                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 3];

                obj = (Renderer)MapData[(i * MapDataWide) + 2];
                if (obj != null)
                {
                    obj.enabled = now_data == 2 ? true : false;
                    obj.material.color = obj_col;

                    if (i == MapData.Count / MapDataWide - 2)
                    {
                        Tex.Set(obj, field_mode_on ? 1 : 0, true, 256.0f, 256.0f, 2);
                    }
                    else
                    {
                        Tex.Set(obj, field_mode_on ? 3 : 0, true, 512.0f, 512.0f, 4);
                    }
                }

                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 4];

                obj = (Renderer)MapData[(i * MapDataWide) + 3];

                if (obj != null)
                {
                    // Sub3 appears only when entry 6 is 75 or 95 and the code's upper part is 99,
                    // e.g. code 990 or 991. Its colour comes from entry 4, as for the next two
                    // slots.
                    if (now_data2 == 75 || now_data2 == 95)
                    {
                        if (now_come_see == 99)
                        {
                            obj.enabled = true;
                            obj.material.color = obj_col;
                        }
                        else
                        {
                            obj.enabled = false;
                        }
                    }
                    else
                    {
                        obj.enabled = false;
                    }
                }

                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 4];

                obj = (Renderer)MapData[(i * MapDataWide) + 5];

                if (obj != null)
                {
                    // Sub4 shows for upper part 1 to 24 with a non-zero last digit; its cell is
                    // now_come_see - 1, so code 51 picks cell 4. The tint is grey when entry 4's
                    // red channel exceeds 0.2, otherwise near black, both at alpha 0.25.
                    obj.enabled = (now_come_see >= 1 && now_come_see <= 24 && now_data >= 1) ? true : false;
                    obj.material.SetColor("_TintColor", obj_col.r > 0.2f ? new Color(0.5f, 0.5f, 0.5f, 0.25f) : new Color(0.1f, 0.1f, 0.1f, 0.25f));
                    Tex.Set(obj, (now_come_see + 3) - 4, true, 256.0f, 256.0f, 8);
                }

                // Unless tresure_cristal equals t_cristal_max, 0.7 is taken off the red, green and
                // blue of entry 4, darkening sub5; the subtraction sits inside the non-null branch
                // of the ternary.
                obj_col = (ViewSet == null) ? new Color(0, 0, 0) : (Color)ViewSet[(i * 8) + 4] - ((Save.data.tresure_cristal == Save.data.t_cristal_max) ? new Color(0, 0, 0, 0) : new Color(0.7f, 0.7f, 0.7f, 0));

                obj = (Renderer)MapData[(i * MapDataWide) + 6];

                if (obj != null)
                {
                    DebugMenu.data.SetDebugText1(now_come_see + ",");

                    // Sub5 needs entry 6 to be 92 or field mode on, upper part 99 and a last digit
                    // of at least 1.
                    if (now_data2 == 92 || field_mode_on)
                    {
                        if (now_come_see == 99)
                        {
                            obj.enabled = now_data >= 1 ? true : false;
                            obj.material.color = obj_col;
                        }
                        else
                        {
                            obj.enabled = false;
                        }

                    }
                    else
                    {
                        obj.enabled = false;
                    }
                }
            }

            // Every row except the top one treats column 4 as an enemy slot; rows whose column 4
            // is null (map_box_3, map_box_2, bottom) skip it.
            if (i != MapData.Count / MapDataWide - 2)
            {
                fukidashi_data = (ViewSet == null) ? -1 : (int)ViewSet[(i * 8) + 5];
                // Entry 5 is read as tens and units and mapped to cell tens * 12 + units, e.g. 23
                // gives 27; values of 50 or more give cell 0. A null ViewSet yields -1, which maps
                // to -13 and disables the slot. Odd cells get the larger 2.5 scale, even cells
                // 1.5.
                now_come_see = fukidashi_data < 50 ? Mathf.FloorToInt(fukidashi_data / 10f) * 12 + fukidashi_data % 10 : 0;

                obj = (Renderer)MapData[(i * MapDataWide) + 4];

                if (obj != null)
                {
                    obj.enabled = now_come_see >= 0 ? true : false;
                    obj.transform.localScale = now_come_see % 2 == 1 ? new Vector3(2.5f, 2.5f, 2.5f) : new Vector3(1.5f, 1.5f, 1.5f);
                    obj.transform.eulerAngles = new Vector3(0, rot + 180, 0);

                    Tex.Set(obj, now_come_see, true, 128.0f, 128.0f, 12);
                }
            }
            else
            {
                // mes_count starts at 0 and the top row is visited once per call, so this always
                // writes Mes slots 2 and 3.
                mes_count++;
                now_come = (ViewSet == null) ? -1 : (int)ViewSet[(i * 8) + 7];
                obj = (Renderer)MapData[(i * MapDataWide) + 4];

                if (obj != null)
                {
                    // The marker shows for entry 6 from 83 to 99 or equal to 77. Its base height
                    // -0.558 is the one Anime oscillates around.
                    obj.enabled = now_data2 <= 99 && now_data2 > 82 || now_data2 == 77 ? true : false;
                    obj.transform.localScale = new Vector3(1f, 1f, 1f);
                    obj.transform.eulerAngles = new Vector3(0, rot + 180, 0);
                    obj.transform.localPosition = new Vector3(0, -0.558f, 0);
                    // The cell is 98 minus entry 6, e.g. 85 gives 13; entry 92 gives 6, swapped
                    // for 9 until tresure_cristal reaches t_cristal_max.
                    if ((98 - now_data2) == 6)
                    {
                        Tex.Set(obj, Save.data.tresure_cristal == Save.data.t_cristal_max?6:9, true, 128.0f, 128.0f, 12);
                    }
                    else
                    {
                        Tex.Set(obj, 98 - now_data2, true, 128.0f, 128.0f, 12);
                    }

                    // Recorded even when the marker is hidden, so an entry 6 of 0 still yields
                    // tresure_id 98.
                    tresure_id = 98 - now_data2;
                    event_id = now_come;

                    // A visible marker stores its world position and entry 6 in Mes; otherwise the
                    // pair is reset to a zero vector and 0.
                    if (now_data2 <= 99 && now_data2 > 82 || now_data2 == 77)
                    {
                        Mes[mes_count * 2] = obj.transform.position;
                        Mes[(mes_count * 2) + 1] = now_data2;
                    }
                    else
                    {
                        Mes[mes_count * 2] = new Vector3(0, 0, 0);
                        Mes[(mes_count * 2) + 1] = 0;
                    }
                }
                else
                {
                    Mes[mes_count * 2] = new Vector3(0, 0, 0);
                    Mes[(mes_count * 2) + 1] = 0;
                }
            }

            // The bottom box texture is chosen last: cell 2 in field mode, else 1 when entry 6 is
            // 76, else 0. This runs even when turn_on is true.
            if (i == MapData.Count / MapDataWide - 1)
            {
                obj = (Renderer)MapData[(i * MapDataWide)];

                if (obj != null)
                {
                    if (field_mode_on)
                    {
                        Tex.Set(obj, 2, true, 256.0f, 256.0f, 2);
                    }
                    else
                    {
                        Tex.Set(obj, now_data2 == 76 ? 1 : 0, true, 256.0f, 256.0f, 2);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Returns the live list, not a copy, so its contents change on the next View call.
    /// </summary>
    public ArrayList GetMesPos()
    {
        return Mes;
    }

    public int GetTresureID()
    {
        return tresure_id;
    }

    public int GetEventID()
    {
        return event_id;
    }

    /// <summary>
    /// -1 while Anime has flagged "gate_none", otherwise the same value as GetTresureID.
    /// </summary>
    public int GetFukidashiID()
    {
        return fukidashi_off ? -1 : GetTresureID();
    }

    /// <summary>
    /// anime_pattern picks which single renderer moves: 0 the top marker, 1 row 0's enemy, 2 row
    /// 2's enemy. fukidashi_anime enlarges the marker by a twentieth per unit, and check_boss
    /// selects the 2.5 base scale for the enemies.
    /// </summary>
    public void Anime(int anime_pattern, int add, float rot, int fukidashi_anime, string field_action, bool check_boss)
    {
        if (field_action == "gate_none")
        {
            fukidashi_off = true;
        }
        else
        {
            fukidashi_off = false;
        }

        Renderer obj;
        if (anime_pattern == 0)
        {
            // Index 32 is the top row's center_mark. It bobs by up to 0.005 around -0.558, rises
            // by anime_count_3 * 0.00005, and drops 20 units when fukidashi_off is set.
            obj = (Renderer)MapData[(4 * MapDataWide) + 4];
            if (obj.enabled == true)
            {
                obj.transform.localPosition = new Vector3(0, -0.558f + Mathf.Sin(anime_count_0 / 10.0f) / 200.0f + anime_count_3 * 0.00005f, 0) + (fukidashi_off ? new Vector3(0, -20f, 0) : new Vector3(0, 0, 0));
                obj.transform.eulerAngles = new Vector3(0, rot + 180, 0);
                obj.transform.localScale = new Vector3(1, 1, 1) * (1 + fukidashi_anime / 20f);

                anime_count_0++;
            }

            DebugMenu.data.SetDebugText1(GetTresureID()+"");
        }

        if (fukidashi.enabled)
        {
            // Moves anime_count_3 one eleventh of the way toward 10000 + 2 * p_girls_body each
            // call, so with p_girls_body 0 it settles near 10000 and lifts the marker about 0.5.
            // Because this runs after the pattern 0 block, the marker uses the previous call's
            // value.
            anime_count_3 = (anime_count_3 * 10 + 10000 + Save.data.p_girls_body + Save.data.p_girls_body) / 11;
        }
        else
        {
            anime_count_3 = 0;
        }

        if (anime_pattern == 1)
        {
            // Index 4 is map_box_4's enemy slot, moved only while View has it enabled. The same
            // sine term grows x scale and shrinks y scale; each unit of add narrows x and
            // stretches y by 0.1 and raises the slot 0.005.
            obj = (Renderer)MapData[(0 * MapDataWide) + 4];
            if (obj.enabled == true)
            {
                obj.transform.localPosition = new Vector3(0, 0.01f - Mathf.Sin(anime_count_1 / 5.0f) / 100.0f + add * 0.005f, 0);
                obj.transform.localScale = ((check_boss) ? new Vector3(2.5f, 2.5f, 2.5f) : new Vector3(1.5f, 1.5f, 1.5f)) + new Vector3(Mathf.Sin(anime_count_1 / 5.0f) / 20.0f - add / 10.0f, -Mathf.Sin(anime_count_1 / 5.0f) / 20.0f + add / 10.0f, 0);
                obj.transform.eulerAngles = new Vector3(0, rot + 180, 0);

                anime_count_1++;

                // Halves the gap between anime_count_3 and 2 * p_girls_body, applied after the
                // smoothing above in the same call.
                anime_count_3 = (anime_count_3 + Save.data.p_girls_body + Save.data.p_girls_body) / 2;
            }
        }

        if (anime_pattern == 2)
        {
            // Index 18 is map_box_1's enemy slot; unlike pattern 1 it is moved without checking
            // whether it is enabled.
            obj = (Renderer)MapData[(2 * MapDataWide) + 4];
            obj.transform.localPosition = new Vector3(0, 0.01f - Mathf.Sin(anime_count_2 / 5.0f) / 100.0f + add * 0.005f, 0);
            obj.transform.localScale = ((check_boss) ? new Vector3(2.5f, 2.5f, 2.5f) : new Vector3(1.5f, 1.5f, 1.5f)) + new Vector3(Mathf.Sin(anime_count_2 / 5.0f) / 20.0f - add / 10.0f, -Mathf.Sin(anime_count_2 / 5.0f) / 20.0f + add / 10.0f, 0);
            obj.transform.eulerAngles = new Vector3(0, rot + 180, 0);

            anime_count_2++;

            anime_count_3 = (anime_count_3 + Save.data.p_girls_body + Save.data.p_girls_body) / 2;
        }
    }
}
