/*
 * Drives a health gauge. SetGage stores the target value, maximum and level, and Anime, called
 * repeatedly, moves the shown value down toward the target and resizes the bar from it. With a
 * zero maximum, Anime blanks the counter and sets num_reset, so the next SetGage starts the
 * display at the maximum.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {
    public Renderer BarView;
    public Transform Bar;
    public Renderer BarBase;
    public TextMesh Counter;
    public TextMesh LV;
    public Renderer LVBase;


    private bool num_reset = true;

    private bool pre_battleview;
    private int rate_num_view;
    private int rate_num=0;
    private int rate_max=0;
    private int lv_view;


    public World World;
    public TalkEvent TalkEvent;

    public void View(bool view)
    {
        BarView.enabled = view;
        BarBase.enabled = view;
    }


    public void SetGage(int num,int max,int lv)
    {
        rate_num = num;
        rate_max = max;
        lv_view = lv;
        // The first call after a zero-maximum Anime starts the display at max, so the bar then
        // animates down to num.
        if (num_reset)
        {
            rate_num_view = rate_max;
            num_reset = false;
        }
    }


    public void Anime()
    {
        //数字
        if (rate_max == 0 )
        {
            Counter.text = string.Empty;

            // With no gauge, the level shows only before battle, for a nonzero level, and while no
            // battle event runs.
            if (pre_battleview && lv_view!=0 && !TalkEvent.BattleEventNow())
            {
                LV.text = "LV " + lv_view.ToString();
                LVBase.enabled = true;
            }
            else
            {
                LV.text = string.Empty;
                LVBase.enabled = false;
            }

            num_reset = true;
        }
        else
        {
            Counter.text = rate_num_view.ToString();
            LV.text = "LV " + lv_view.ToString();
            LVBase.enabled=true;
        }

        
        //位置
        LVBase.transform.localPosition = new Vector3(0.948f, -2.06f - (Save.data.p_girls_body + Save.data.p_girls_body) * 0.00045f, 7.31f );
        

        //ゲージ
        if (rate_num_view != rate_num || rate_num == 0)
        {
            if (rate_max != 0)
            {
                // Each call lowers the shown value by a quarter of GetDamageNow, rounded up. If
                // that would reach or pass the target, or the target is higher, it snaps to the
                // target. Example: view 100, target 80 and damage 10 give steps of 3 down to 82,
                // then 80.
                if (rate_num_view - Mathf.CeilToInt(Cal.data.GetDamageNow(World.CheckMonster() != -1) / 4f) > rate_num)
                {
                    rate_num_view = rate_num_view - Mathf.CeilToInt(Cal.data.GetDamageNow(World.CheckMonster() != -1) / 4f);
                }
                else
                {
                    rate_num_view = rate_num;
                }

                float rate = 1f*rate_num_view / rate_max;
                rate=rate>1f?1f:rate;


                // At rate 0.5 the bar is scaled to half width and moved to x -0.75; at full rate
                // it sits at 0.
                this.Bar.transform.localPosition = new Vector3((1 - rate) * -1.5f, 0f, -1f);
                this.Bar.transform.localScale = new Vector3(rate, 1f, 1f);
            }

        }
        
    }

    public bool CheckHPZero()
    {
        // Uses the displayed value, so it turns true only once the animation reaches zero.
        return rate_num_view == 0 ;
    }

    public void SetPreBattleView(bool view,int lv)
    {
        pre_battleview = view;
        lv_view = lv;
    }

}
