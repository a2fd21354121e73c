/*
 * Shows the player's stones in a scrollable grid, with a detail panel for the selected stone and a
 * strip of other item counts. Make builds the cell objects once. View shows or hides everything
 * and resets the scroll. CheckDrag and CheckDrag2, called each frame, scroll the grid and the
 * strip with drag and inertia. Neither list grows: a fixed set of cells is refilled as rows scroll
 * past. ItemViewSet copies save records into NarabikaeData, sorts them by the chosen mode and
 * draws the grid from that table. A tapped cell is kept as a position in the sorted table, and
 * GetTargetId maps it back to a save index.
 */
using UnityEngine;
using System.Collections;



public class ItemList : MonoBehaviour {
    public Renderer Base;

    public Transform ListBase;
    public Collider Col;
    public ClickCheck Click;
    public Tex Tex;

    public Renderer Top;
    public Collider ColTop;
    public Renderer TopShadow;
    public Transform TopBase;

    public Renderer Side;
    public ClickCheck ClickTop;
    public Collider ColSide;
    public ClickCheck ClickSide;

    public Renderer Message;
    public Collider ColMessage;

    public Renderer Buy;
    public ClickCheck ClickBuy;
    public Collider ColBuy;
    public TextMesh NumBuy;

    public Renderer Data1;
    public Renderer Data1Rare;
    public TextMesh Data1Num;

    public Renderer Data2;
    public Renderer Data2Rare;
    public TextMesh Data2Num;

    public Renderer OverTresure;

    public Renderer Narabi;
    public ClickCheck ClickNarabi;
    public Collider ColNarabi;
    /// <summary>
    /// Sort mode, cycled 0, 1, 2 by the Narabi button. Mode 0 keeps save order; modes 1 and 2 use
    /// the two composite keys built in ItemViewSet.
    /// </summary>
    int narabi_id=0;


    public GameObject ItemListPfab;


    
    /// <summary>
    /// Three renderers per grid cell, in the order base, item, item_small; cell (x, y) starts at
    /// index (x + y * list_x) * 3.
    /// </summary>
    ArrayList List=new ArrayList();
    /// <summary>
    /// Three entries per strip cell: base renderer, item renderer and count TextMesh.
    /// </summary>
    ArrayList ListSide = new ArrayList();
    /// <summary>
    /// Pairs that start with an item id, read with stride ListSideDataWide; the strip shows one
    /// pair per cell.
    /// </summary>
    ArrayList ListSideData = new ArrayList();
    int ListSideDataWide=2;

    /// <summary>
    /// Five entries per record: zokusei, zokusei_small, save index, key for sort mode 1 and key for
    /// sort mode 2. Sorting moves whole records.
    /// </summary>
    ArrayList NarabikaeData = new ArrayList();
    int NarabikaeDataWide=5;

    /// <summary>
    /// Row offset of the top visible grid row within the sorted table. Negative values leave the
    /// leading rows empty; View sets it to list_start, -3.
    /// </summary>
    int list_num = -2;
    int list_start=-3;

    /// <summary>
    /// Path length of the current drag in screen pixels; under 20, a click counts as a tap on a
    /// cell.
    /// </summary>
    float drag_long = 0;
    Vector3 drag_vec = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Base offset to which the drag offset is added; it carries the resting ListBase position into
    /// the next drag.
    /// </summary>
    Vector3 Pos=new Vector3(0f,1.1f,0f);
    float tap_pos = 0;
    /// <summary>
    /// Extra offset that pins ListBase at either scroll limit while dragging.
    /// </summary>
    float over_pos = 0;
    /// <summary>
    /// Smoothed vertical drag speed in pixels per frame, kept for inertia after the drag ends.
    /// </summary>
    float speed = 0;
    int list_x, list_y;

    bool back_mode = false;

    /// <summary>
    /// Selected position in the sorted table, or -1 for none. target_id_pre holds the selection
    /// from before the current drag.
    /// </summary>
    int target_id = -1;
    int target_id_pre=-1;
    

    /// <summary>
    /// Start offset of the strip; the strip fields below mirror the grid fields horizontally.
    /// </summary>
    int list_start2 = -1;

    Vector3 Pos2 = new Vector3(0f, 0f, 0f);
    float tap_pos2 = 0;
    float over_pos2 = 0;
    bool back_mode2 = false;
    int list_num2 = 0;
    float speed2 = 0;


    /// <summary>
    /// Builds list_x by list_y grid cells and list_x + 2 strip cells from ItemListPfab. It also
    /// fills the fixed strip entries, allocates the sort table and hides everything. It must run
    /// before the other methods, which index these lists.
    /// </summary>
    public void Make(int size_x,int size_y)
    {
        list_x = size_x;
        list_y = size_y;
        GameObject Pfab;
        Transform NextPfab;

        for (int y = 0; y < size_y; y++)
        {
            for (int i = 0; i < size_x; i++)
            {
                Pfab = Instantiate(ItemListPfab);
                Pfab.transform.parent = ListBase.transform;
                Pfab.transform.localScale = new Vector3(13, 13, 1);
                Pfab.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                // Centers the grid: with size_x 5, columns sit at x -2 to 2, and rows run downward
                // from floor(size_y / 2).
                Pfab.transform.localPosition = new Vector3(i - Mathf.FloorToInt(size_x / 2), Mathf.FloorToInt(size_y / 2) - y, 0f);


                NextPfab = Pfab.transform.FindChild("base");
                List.Add(NextPfab.GetComponent<Renderer>());//0+i*3+y*size_x*3

                NextPfab = Pfab.transform.FindChild("item");
                List.Add(NextPfab.GetComponent<Renderer>());//1+i*3+y*size_x*3
                
                NextPfab = Pfab.transform.FindChild("item_small");
                List.Add(NextPfab.GetComponent<Renderer>());//2+i*3+y*size_x*3


                NextPfab = Pfab.transform.FindChild("num");
                NextPfab.GetComponent<Renderer>().enabled = false;
            }
        }


        for (int i = 0; i < size_x + 2; i++)
        {
            Pfab = Instantiate(ItemListPfab);
            Pfab.transform.parent = TopBase.transform;
            Pfab.transform.localScale = new Vector3(13, 13, 1);
            Pfab.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            // Strip cells take x positions that decrease with i, from floor(size_x / 2) down to
            // floor(size_x / 2) - size_x - 1.
            Pfab.transform.localPosition = new Vector3(Mathf.FloorToInt(size_x / 2) - i, 0f, 0f);
            

            NextPfab = Pfab.transform.FindChild("base");
            ListSide.Add(NextPfab.GetComponent<Renderer>());//0

            NextPfab = Pfab.transform.FindChild("item");
            ListSide.Add(NextPfab.GetComponent<Renderer>());//1

            NextPfab = Pfab.transform.FindChild("num");
            ListSide.Add(NextPfab.GetComponent<TextMesh>());//2


            NextPfab = Pfab.transform.FindChild("item_small");
            NextPfab.GetComponent<Renderer>().enabled = false;


        }
        
        // Fixed strip order of item ids: 15, 14, 6 and 51, then 24 to 30 from the loop below, 11
        // entries in all.
        ListSideData.Add(15);//魔力石
        ListSideData.Add(0);
        ListSideData.Add(14);
        ListSideData.Add(0);
        ListSideData.Add(6);
        ListSideData.Add(0);//マジックポーション
        ListSideData.Add(51);//大きな魔力の種子
        ListSideData.Add(0);

        for (int i = 0; i < 7; i++)
        {
            ListSideData.Add(i + 24);
            ListSideData.Add(0);

        }

        NarabikaeData = new ArrayList();

        // Allocates five entries per saved item, the stride of every access below: a stone index m
        // uses entries up to 5m+4.
        for (int i = 0; i < Save.data.item_data_num; i++)
        {
            NarabikaeData.Add(0);
            NarabikaeData.Add(0);
            NarabikaeData.Add(0);
            NarabikaeData.Add(0);
            NarabikaeData.Add(0);

        }

        View(false);
        MesView(false);
    }



    /// <summary>
    /// Shows or hides the panel. Grid cells are always disabled here and re-enabled only by
    /// ItemViewSet when view is true. OverTresure is likewise turned off here, and ItemViewSet sets
    /// it again from stone_over.
    /// </summary>
    public void View(bool view)
    {
        Base.enabled = view;
        Col.enabled = view;

        Top.enabled = view;
        ColTop.enabled = view;
        TopShadow.enabled = view;

        Side.enabled = view;
        ColSide.enabled = view;

        OverTresure.enabled =false;

        Narabi.enabled = view;
        ColNarabi.enabled = view;

        Renderer rend;
        TextMesh tmesh;
        for(int i=0;i<List.Count/3;i++ )
        {
            rend = (Renderer)List[i*3];
            rend.enabled=false;
            rend = (Renderer)List[i*3+1];
            rend.enabled = false;
            rend = (Renderer)List[i*3+2];
            rend.enabled = false;
        }

        for (int i = 0; i < ListSide.Count / 3; i++)
        {
            rend = (Renderer)ListSide[i * 3];
            rend.enabled = view;
            rend = (Renderer)ListSide[i * 3 + 1];
            rend.enabled = view;
            tmesh = (TextMesh)ListSide[i * 3 + 2];
            // When view is true, ItemViewSet2 replaces this placeholder text right after.
            tmesh.text = view ? "99" : string.Empty;
            
        }

        if (view)
        {
            // Opening resets the row offset to list_start and rebuilds the sort, so the table
            // reflects the current save.
            list_num = list_start;

            ItemViewSet(true);
            ItemViewSet2();
        }
        
    }


    public bool CheckView()
    {
        return Base.enabled;
    }

    public bool CheckSideBtn()
    {
        ClickSide.BtnOn(11);
        return ClickSide.OnCheck();
    }


    /// <summary>
    /// Handles grid input each frame: drag scrolling, inertia after a drag, tap selection and the
    /// sort button. Scrolling keeps ListBase within a narrow band and shifts list_num one row at a
    /// time, redrawing the cells whenever it changes.
    /// </summary>
    public void CheckDrag()
    {
        bool MoveCheck = false;
        // Largest row offset is the rows needed for all stones, minus the visible rows, plus 2.
        // Example: 23 stones, list_x 5 and list_y 4 give 5 - 4 + 2 = 3. A negative limit pins the
        // grid at list_start.
        int listsize_limit = Mathf.CeilToInt(1f*(Save.data.stone_stock + Save.data.stone_over)/list_x)-list_y+2;

        Click.BtnOn(-1);
        if (Click.OnCheckDownNow())
        {
            tap_pos = Input.mousePosition.y;
        }

        if (Click.OnDrag() && !back_mode)
        {
            // The first frame of a drag starts the path measurement and drops the selection,
            // remembering it in target_id_pre.
            if (drag_long == 0)
            {
                drag_long = 0.0001f;
                drag_vec = Input.mousePosition;
                target_id_pre = target_id;
                target_id = -1;

                
            }
            else
            {

                drag_long += (Input.mousePosition - drag_vec).magnitude;
                drag_vec = Input.mousePosition;
            }



           


            // Averages the per-frame vertical pixel movement, weighting the old speed two parts to
            // one part new.
            speed = (speed * 2 + (Input.mousePosition.y - tap_pos)) / 3;
            tap_pos = Input.mousePosition.y;

            // These loops wrap the offset toward the band from 0.1 to 0.3 units by moving one row
            // at a time. An offset of 1.2 becomes 0.2, with list_num one higher.
            while (Click.GetDragPosY() + Pos.y > 0.3f)
            {
                Pos -= new Vector3(0f, 1f, 0f);
                list_num += 1;
                MoveCheck = true;
            }
            while (Click.GetDragPosY() + Pos.y < 0.1f)
            {
                Pos += new Vector3(0f, 1f, 0f);
                list_num -= 1;
                MoveCheck = true;
            }


            // At either end the offset is replaced so that ListBase sits at y 1 at the start or y
            // 0.5 at the limit, and inertia is dropped.
            if (list_num <= list_start || listsize_limit<0)
            {
                over_pos = 1f - (Click.GetDragPosY() + Pos.y);
                list_num = list_start;
                speed = 0f;
            }
            else if (list_num >= listsize_limit)
            {
                over_pos = 0.5f - (Click.GetDragPosY() + Pos.y);
                list_num = listsize_limit;
                speed = 0f;
            }
            else
            {
                over_pos = 0f;
            }

            ListBase.localPosition = new Vector3(0f, Click.GetDragPosY() + Pos.y + over_pos, 0f);

            if (list_num < list_start)
            {
                back_mode = true;
            }
        }
        else
        {
            drag_long = 0f;

            if (back_mode && !Click.OnDrag())
            {
                back_mode = false;
            }

            

            if (speed!=0)
            {
                // Inertia decays 4% per frame above 5 and 10% at or below it. It stops under 0.1
                // and is capped at 13.
                speed = Mathf.Abs(speed) > 5 ? speed * 0.96f : speed * 0.9f;
                if (Mathf.Abs(speed)<0.1f)
                {
                    speed = 0f;
                }


                if (Mathf.Abs(speed) > 13)
                {
                    speed = speed > 0 ? 13 : -13;
                }
                // Applies the same row wrapping as during a drag, tested against the position the
                // next inertia step would give.
                while (ListBase.localPosition.y + speed * 0.05f > 0.3f)
                {
                    ListBase.localPosition -= new Vector3(0f, 1f, 0f);
                    list_num += 1;
                    MoveCheck = true;
                }
                while (ListBase.localPosition.y + speed * 0.05f< 0.1f)
                {
                    ListBase.localPosition += new Vector3(0f, 1f, 0f);
                    list_num -= 1;
                    MoveCheck = true;
                }

                if (list_num <= list_start || listsize_limit < 0)
                {
                    ListBase.localPosition = new Vector3(0f, 1f, 0f);
                    list_num = list_start;
                    speed = 0f;
                }
                if (list_num >= listsize_limit)
                {
                    ListBase.localPosition = new Vector3(0f, 0.5f, 0f);
                    list_num = listsize_limit;
                    speed = 0f;
                }

                ListBase.localPosition += new Vector3(0f, speed * 0.05f, 0f);
            }
            

            // Saves the resting position so the next drag continues from it.
            Pos = ListBase.localPosition;
        }

        if (MoveCheck)
        {
            ItemViewSet(false);
        }

        
        

        if (drag_long < 20)
        {
            if (Click.OnCheck())
            {
                // Converts the click into a column and a row of the sorted table. Example: list_x
                // 5 and GetPosX -2.3 give floor(2.5 - 2.3) = column 0.
                int x = Mathf.FloorToInt(list_x / 2f + Click.GetPosX());
                int y = Mathf.FloorToInt(0.5f + list_y / 2f + list_num - Click.GetPosY() + ListBase.position.y);
                int id = x + y * list_x;
                // Only cells holding a record, with id below stone_get_num, can be selected; any
                // other click clears the selection.
                if (y >= 0 && id < Save.data.stone_get_num && x >= 0 && x < list_x)
                {

                    // Tapping the cell that was selected before the drag deselects it. Any other
                    // cell becomes the selection, and its details are shown.
                    if (target_id_pre == id)
                    {
                        target_id = -1;
                        target_id_pre = -1;
                        MesView(false);
                    }
                    else
                    {
                        target_id = id;
                        ItemViewSet(false);
                        MesView(true);
                        SetMes(GetTargetId());
                    }

                    


                }
                else
                {
                    target_id = -1;
                    target_id_pre = -1;
                    MesView(false);
                }
            }
        }
        else
        {
            target_id = -1;
            target_id_pre = -1;
            MesView(false);
        }



        ClickNarabi.BtnOn(1);
        if (ClickNarabi.OnCheck())
        {
            target_id = -1;
            target_id_pre = -1;
            MesView(false);
                        

            // The selection is dropped before the mode changes, because positions in the sorted
            // table move.
            narabi_id = (narabi_id+1)%3;
            Tex.Set(Narabi, narabi_id, false, 88f, 38f, 4);
            ItemViewSet(true);
        }

    }


    /// <summary>
    /// Redraws the visible cells. With narabi_kae, it first rebuilds sort keys for every saved
    /// item, in view or not, and reorders the whole table.
    /// </summary>
    public void ItemViewSet(bool narabi_kae)
    {
        Renderer rend_base;
        Renderer rend_item;
        Renderer rend_item_small;
        
        int m = 0;
        int zokusei, zokusei_small;

        int rare;
        int rare_small;
        int sum_num;
        int sorted;

        // Each record is written back to slot m, its save index, which restores save order before
        // sorting.
        if (narabi_kae)
        {

            // y is offset by list_num and added back, so m runs from 0 through the last full row
            // of item_data_num; a partial last row is not rewritten.
            for (int y = -list_num; y < Save.data.item_data_num / list_x - list_num; y++)
            {
                for (int x = 0; x < list_x; x++)
                {
                    
                    m = x + (y + list_num) * list_x;
                    if (y + list_num >= 0)//表示リストの数がプラス
                    {
                        zokusei = (int)Save.data.item_data[Save.data.item_data_wide * m + 0];
                        zokusei_small = (int)Save.data.item_data[Save.data.item_data_wide * m + 1];

                        // sum_num counts the tens digit of zokusei twice and that of zokusei_small
                        // once; sorted is the ones digit of zokusei.
                        sum_num = Mathf.FloorToInt(zokusei / 10) * 2 + Mathf.FloorToInt(zokusei_small / 10);

                        rare = Cal.data.GetStoneRare(m, 0);
                        rare_small = Cal.data.GetStoneRare(m, 1);

                        sorted = zokusei % 10;;

                        NarabikaeData[NarabikaeDataWide * (m) + 0] = zokusei;
                        NarabikaeData[NarabikaeDataWide * (m) + 1] = zokusei_small;
                        NarabikaeData[NarabikaeDataWide * (m) + 2] = m;
                        // Both keys pack their fields into decimal ranges, with m as a unique tie
                        // breaker. Example: zokusei 23, zokusei_small 11, rarities 2 and 1, and m
                        // 7 give sorted 3 and sum_num 5, so key 1 is 30,505,007 and key 2 is
                        // 50,305,007.
                        NarabikaeData[NarabikaeDataWide * (m) + 3] = sorted * 10000000 + sum_num * 100000 + (rare * 2 + rare_small) * 1000 + m;
                        NarabikaeData[NarabikaeDataWide * (m) + 4] = sum_num * 10000000 + sorted * 100000 + (rare * 2 + rare_small) * 1000 + m;
                    }
                }
            }


            bool CheckAgain;
            int narabi_num_temp, narabi_num_temp_next;
            // Bubble sort, ascending by the field of the current mode, repeating passes until one
            // makes no swap. Mode 0 sorts by save index, which the rebuild pass already leaves in
            // order.
            do
            {
                CheckAgain=false;
                // This covers stone_get_num records, which already count the stones over the stock.
                for (int i2 = 0; i2 < Save.data.stone_get_num-1; i2++)
                {
                    if (narabi_id == 0)
                    {
                        narabi_num_temp = (int)NarabikaeData[NarabikaeDataWide * (i2) + 2];
                        narabi_num_temp_next = (int)NarabikaeData[NarabikaeDataWide * (i2+1) + 2];
                    }
                    else if (narabi_id == 1)
                    {
                        narabi_num_temp = (int)NarabikaeData[NarabikaeDataWide * (i2) + 3];
                        narabi_num_temp_next = (int)NarabikaeData[NarabikaeDataWide * (i2+1) + 3];
                    }
                    else
                    {
                        narabi_num_temp = (int)NarabikaeData[NarabikaeDataWide * (i2) + 4];
                        narabi_num_temp_next = (int)NarabikaeData[NarabikaeDataWide * (i2+1) + 4];
                    }


                    if (narabi_num_temp > narabi_num_temp_next)
                    {
                        CheckAgain = true;
                        zokusei = (int)NarabikaeData[NarabikaeDataWide * (i2) + 0];
                        zokusei_small = (int)NarabikaeData[NarabikaeDataWide * (i2) + 1];
                        m = (int)NarabikaeData[NarabikaeDataWide * (i2) + 2];
                        sorted = (int)NarabikaeData[NarabikaeDataWide * (i2) + 3];
                        sum_num = (int)NarabikaeData[NarabikaeDataWide * (i2) + 4];


                        // Swaps two adjacent records. Removing the five entries at i2 shifts the
                        // next record into its place, and inserting after it puts the removed
                        // record behind.
                        NarabikaeData.RemoveAt(i2 * NarabikaeDataWide);
                        NarabikaeData.RemoveAt(i2 * NarabikaeDataWide);
                        NarabikaeData.RemoveAt(i2 * NarabikaeDataWide);
                        NarabikaeData.RemoveAt(i2 * NarabikaeDataWide);
                        NarabikaeData.RemoveAt(i2 * NarabikaeDataWide);

                        NarabikaeData.Insert((i2 + 1) * NarabikaeDataWide, zokusei);
                        NarabikaeData.Insert((i2 + 1) * NarabikaeDataWide + 1, zokusei_small);
                        NarabikaeData.Insert((i2 + 1) * NarabikaeDataWide + 2, m);
                        NarabikaeData.Insert((i2 + 1) * NarabikaeDataWide + 3, sorted);
                        NarabikaeData.Insert((i2 + 1) * NarabikaeDataWide + 4, sum_num);

                    }
                }
            } while (CheckAgain);


        }


        
        

        // Draws the visible cells; here m is a position in the sorted table, not a save index.
        for (int y = 0; y < list_y; y++)
        {
            for (int x = 0; x < list_x; x++)
            {
                m = x + (y + list_num) * list_x;

                rend_base = (Renderer)List[(x + y * list_x) * 3];
                rend_item = (Renderer)List[(x + y * list_x) * 3 + 1];
                rend_item_small = (Renderer)List[(x + y * list_x) * 3 + 2];

                // Only positions below stone_stock + stone_over, in rows at or after the first row
                // of the table, are filled. With list_num -3, the first three rows stay empty.
                if (Save.data.stone_stock + Save.data.stone_over > m && y + list_num >= 0)
                {
                    zokusei = (int)NarabikaeData[NarabikaeDataWide * (m) + 0];
                    zokusei_small = (int)NarabikaeData[NarabikaeDataWide * (m) + 1];

                    if (zokusei != -1)
                    {
                        // The icon frame is the ones digit plus 8 per tens digit, so 23 gives 19.
                        // The small icon is four rows further, so 11 gives 41.
                        Tex.Set(rend_item, zokusei % 10 + 8 * Mathf.FloorToInt(zokusei / 10), true, 64f, 64f, 8);
                        rend_item.enabled = true;
                        
                        if (zokusei_small != -1)
                        {
                            Tex.Set(rend_item_small, zokusei_small % 10 + 8 * (Mathf.FloorToInt(zokusei_small / 10)+4), true, 64f, 64f, 8);
                            rend_item_small.enabled = true;
                        }
                        else
                        {
                            rend_item_small.enabled = false;
                        }
                    }
                    else
                    {
                        rend_item.enabled = false;
                        rend_item_small.enabled = false;
                    }

                    // Positions from stone_stock up to stone_stock + stone_over show their icons
                    // without the base frame.
                    rend_base.enabled = Save.data.stone_stock > m;

                    // The selected cell is scaled to 1.2 with base frame 1; all other cells use
                    // 0.95 and frame 0.
                    if (m == target_id && zokusei!=-1)
                    {
                        rend_base.transform.localScale = new Vector3(1, 1, 1) * 1.2f;
                        rend_item.transform.localScale = new Vector3(1, 1, 1) * 1.2f;
                        rend_item_small.transform.localScale = new Vector3(1, 1, 1) * 1.2f;
                        Tex.Set(rend_base, 1, true, 80f, 72f, 2);
                    }
                    else
                    {
                        rend_base.transform.localScale = new Vector3(1, 1, 1) * 0.95f;
                        rend_item.transform.localScale = new Vector3(1, 1, 1) * 0.95f;
                        rend_item_small.transform.localScale = new Vector3(1, 1, 1) * 0.95f;
                        Tex.Set(rend_base, 0, true, 80f, 72f, 2);
                    }


                }
                else
                {
                    rend_base.enabled = false;
                    rend_item.enabled = false;
                    rend_item_small.enabled = false;
                    
                }
            }
        }


        OverTresure.enabled = Save.data.stone_over > 0;
    }



    /// <summary>
    /// Horizontal counterpart of CheckDrag for the strip on TopBase. x is clamped to 1 at
    /// list_start2 and to 0.5 at the limit, y and z stay fixed, and there is no tap handling.
    /// </summary>
    public void CheckDrag2()
    {
        bool MoveCheck = false;
        // With 11 strip entries and list_x 5, the limit is 6.
        int listsize_limit = (ListSideData.Count / ListSideDataWide) - list_x;


        ClickTop.BtnOn(-1);
        if (ClickTop.OnCheckDownNow())
        {
            tap_pos2 = Input.mousePosition.x;
        }

        if (ClickTop.OnDrag() && !back_mode2)
        {
            speed2 = (speed2 * 2 + (Input.mousePosition.x - tap_pos2)) / 3;
            tap_pos2 = Input.mousePosition.x;

            while (ClickTop.GetDragPosX() + Pos2.x > 0.3f)
            {
                Pos2 -= new Vector3(1f, 0f, 0f);
                list_num2 += 1;
                MoveCheck = true;

            }
            while (ClickTop.GetDragPosX() + Pos2.x < 0.1f)
            {
                Pos2 += new Vector3(1f, 0f, 0f);
                list_num2 -= 1;
                MoveCheck = true;
            }

            if (list_num2 <= list_start2)
            {
                over_pos2 = 1f - (ClickTop.GetDragPosX() + Pos2.x);
                list_num2 = list_start2;
                speed2 = 0f;
            }
            else if (list_num2 >= listsize_limit)
            {
                over_pos2 = 0.5f - (ClickTop.GetDragPosX() + Pos2.x);
                list_num2 = listsize_limit;
                speed2 = 0f;
            }
            else
            {
                over_pos2 = 0f;
            }

            TopBase.localPosition = new Vector3(ClickTop.GetDragPosX() + Pos2.x + over_pos2, -3.83f, -1f);

            if (list_num2 < list_start2)
            {
                back_mode2 = true;
            }
        }
        else
        {
            if (back_mode2 && !ClickTop.OnDrag())
            {
                back_mode2 = false;
            }

            if (speed2!=0)
            {
                speed2 = Mathf.Abs(speed2) > 5 ? speed2 * 0.96f : speed2 * 0.9f;
                if (Mathf.Abs(speed2) < 0.1f)
                {
                    speed2 = 0f;
                }


                if (Mathf.Abs(speed2) > 13)
                {
                    speed2 = speed2 > 0 ? 13 : -13;
                }
                while (TopBase.localPosition.x + speed2 * 0.05f > 0.3f)
                {
                    TopBase.localPosition -= new Vector3(1f, 0f, 0f);
                    list_num2 += 1;
                    MoveCheck = true;
                }
                while (TopBase.localPosition.x + speed2 * 0.05f < 0.1f)
                {
                    TopBase.localPosition += new Vector3(1f, 0f, 0f);
                    list_num2 -= 1;
                    MoveCheck = true;
                }

                if (list_num2 <= list_start2)
                {
                    TopBase.localPosition = new Vector3(1f, -3.83f, -1f);
                    list_num2 = list_start2;
                    speed2 = 0f;
                }

                if (list_num2 >= listsize_limit)
                {
                    TopBase.localPosition = new Vector3(0.5f, -3.83f, -1f);
                    list_num2 = listsize_limit;
                    speed2 = 0f;
                }

                TopBase.localPosition += new Vector3(speed2 * 0.05f, 0f, 0f);
            }

            // Saves the resting position for the next drag.
            Pos2 = TopBase.localPosition;
        }

        if (MoveCheck)
        {
            ItemViewSet2();
        }

        
        
    }

    /// <summary>
    /// Fills each strip cell i with entry i + list_num2 of ListSideData, and hides cells that fall
    /// outside the list.
    /// </summary>
    void ItemViewSet2()
    {
        Renderer rend_base;
        Renderer rend_item;
        TextMesh tmesh;
        int id = 0;
        for (int i = 0; i < ListSide.Count / 3; i++)
        {
            rend_base = (Renderer)ListSide[i * 3];
            rend_item = (Renderer)ListSide[i * 3 + 1];
            tmesh = (TextMesh)ListSide[i * 3 + 2];

            if (i + list_num2 < ListSideData.Count / ListSideDataWide && i + list_num2 >= 0)
            {
                id = (int)ListSideData[(i + list_num2) * ListSideDataWide];

                Tex.Set(rend_item, id, true, 64f, 64f, 8);

                rend_base.enabled = true;
                rend_item.enabled = true;

                // For the fixed ids, the count shows two GetDItemData fields, index 0 and index 2,
                // joined by a slash.
                if (id == 51)
                {
                    tmesh.text = Save.data.GetDItemData(-4, 0) + "/" + Save.data.GetDItemData(-4, 2);
                }
                else if (id == 6)
                {
                    tmesh.text = Save.data.GetDItemData(2, 0) + "/" + Save.data.GetDItemData(2, 2);
                }
                else if (id == 7)
                {
                    tmesh.text = Save.data.GetDItemData(3, 0).ToString();
                }
                else if (id == 15)
                {
                    tmesh.text = Save.data.GetDItemData(0, 0) + "/" + Save.data.GetDItemData(0, 2);
                }
                else if (id == 14)
                {
                    tmesh.text = Save.data.GetDItemData(1, 0) + "/" + Save.data.GetDItemData(1, 2);
                }
                else
                {
                    // Ids 24 to 30 map to sell_zokusei entries 0 to 6.
                    tmesh.text = Save.data.sell_zokusei[id - 24].ToString();
                }
            }
            else
            {
                rend_base.enabled = false;
                rend_item.enabled = false;

                tmesh.text = string.Empty;
            }




        }
    }

    /// <summary>
    /// Shows or hides the detail panel. Texts are kept when it is shown and cleared when it is
    /// hidden, and the buy button is always disarmed.
    /// </summary>
    public void MesView(bool view)
    {
        Message.enabled = view;
        ColMessage.enabled = view;
        Buy.enabled = view;
        ColBuy.enabled = view;
        NumBuy.text = view ? NumBuy.text : string.Empty;


        Data1.enabled = view;
        Data1Rare.enabled = view;
        Data1Num.text = view ? Data1Num.text : string.Empty;


        Data2.enabled = view;
        Data2Rare.enabled = view;
        Data2Num.text = view ? Data2Num.text : string.Empty;


        buy_check = false;
    }

    /// <summary>
    /// id is a save index, as given by GetTargetId. Slot 0 always fills Data1, while Data2 is
    /// hidden when GetStoneId for slot 1 is -1. The buy button returns to frame 0 and is disarmed.
    /// </summary>
    public void SetMes(int id)
    {
        Tex.Set(Data1, Cal.data.GetStoneId(id, 0), false, 200f, 24f, 20);
        Tex.Set(Data1Rare, Cal.data.GetStoneRare(id, 0), false, 40f, 24f, 5);
        Data1Num.text = Cal.data.GetStonePram(id, 0).ToString();

        if (Cal.data.GetStoneId(id, 1) == -1)
        {
            Data2.enabled=false;
            Data2Rare.enabled = false;
            Data2Num.text = string.Empty;
        }
        else
        {
            Data2.enabled = true;
            Data2Rare.enabled = true;
            Tex.Set(Data2, Cal.data.GetStoneId(id, 1), false, 200f, 24f, 20);
            Tex.Set(Data2Rare, Cal.data.GetStoneRare(id, 1), false, 40f, 24f, 5);
            Data2Num.text = Cal.data.GetStonePram(id, 1).ToString();
        }

        NumBuy.text = Cal.data.GetSellStoneGold(id).ToString();

        buy_check = false;
            
        Tex.Set(Buy, 0, true, 96f, 72f, 2);
            
    }
    bool buy_check = false;

    /// <summary>
    /// Two-click confirmation. armed is read before this frame's click, so the first click only
    /// shows frame 1 and arms the button. A click on a later frame then returns true. MesView and
    /// SetMes disarm it.
    /// </summary>
    public bool CheckBuyBtn()
    {
        bool armed = buy_check;

        ClickBuy.BtnOn(0);
        if (ClickBuy.OnCheck())
        {
            Tex.Set(Buy, 1, true, 96f, 72f, 2);
            buy_check = true;
        }
        return ClickBuy.OnCheck() && armed;


    }

    public bool CheckViewMes()
    {
        return Message.enabled;
    }



    /// <summary>
    /// Maps the selected sorted position to its save index through field 2. It is valid only while
    /// target_id is not -1.
    /// </summary>
    public int GetTargetId()
    {
        return (int)NarabikaeData[target_id * NarabikaeDataWide + 2];
    }
    /// <summary>
    /// Clears the selection without hiding the detail panel or redrawing the grid.
    /// </summary>
    public void ResetTargetId()
    {
        target_id = -1;
        target_id_pre = -1;

    }

}
