/*
 * Drives the main menu scene: it switches between the main, play, shop and input panels, runs a
 * shop for ten paint materials and ten lights, sells three power-ups, and loads the game scenes.
 * Coins, purchase counts, power-up counts, the chosen paint and light, and the record distance
 * live in PlayerPrefs and are mirrored in fields. Browsing moves a cursor that only previews an
 * item; a buy copies the cursor into the saved choice, and the close methods restore the saved
 * one. Update re-derives every button's interactable state from the fields each frame, and the buy
 * methods do no balance check of their own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; 

public class Menu : MonoBehaviour
{
    public int new_game;
    public GameObject pnl_main, menuLightBack, pnl_play, pnl_shops, pnl_input;
    public GameObject[] der_light;
    public int revive;
    /// <summary>
    /// Power-up counts loaded by view_info and raised by the buy methods; Update shows each one
    /// against level_my.
    /// </summary>
    public int cur_coins, cur_shield, cur_magnet, cur_x2;
    /// <summary>
    /// c_light and c_main hold the saved light and paint indices, while cursor_light and cursor_mat
    /// are the browsing positions, kept within 0 to 9 by the arrow methods and Update.
    /// </summary>
    public int c_light;
    public GameObject[] o_light;
    public int cursor_light;
    public int c_main;
    public Material[] mat;
    public GameObject o_main, mesh;
    public int cursor_mat;
    /// <summary>
    /// Best distance, read from PlayerPrefs in Start; level_my is derived from it.
    /// </summary>
    public float rec_;
    public Text txt_coins_all, txt_rec_;
    public Button prev_mat, next_mat, prev_light, next_light;
    public Button but_magnit, but_shield, but_x2;
    public Text txt_magnit, txt_shield, txt_x2;
    public int level_my;
    public Text txt_count_buy_mat;
    /// <summary>
    /// Number of paints bought; the next one costs (count_buy_mat + 1) * 100, so after two buys the
    /// price is 300. count_buy_light works the same way in steps of 150.
    /// </summary>
    public int count_buy_mat;
    public Button but_b_mat;

    public Text txt_count_buy_light;
    public int count_buy_light;
    public Button but_b_light;



    void Start()
    {
        // Order matters here: rec_ must be read before view_info, which derives level_my from it,
        // and Start then adjusts that value.
        view_mainMenu();

        // light 
        c_light = PlayerPrefs.GetInt("cur_light");
        // Only the saved light is switched on here; the other lights keep whatever active state
        // the scene gives them.
        o_light[c_light].SetActive(true);
        cursor_light = c_light; 
        // material
        c_main = PlayerPrefs.GetInt("cur_main");
        o_main.GetComponent<Renderer>().material = mat[c_main];
        mesh.SetActive(false);
        // initial set
        cursor_mat = c_main;
        //recorde
        rec_ = PlayerPrefs.GetFloat("rec_dict");
        view_info();

        // Together with view_info's rec_ / 1000, this keeps level_my at least 1: a record of 500
        // gives 1 by this branch, 1500 keeps view_info's 1, and 3700 gives 3.
        if (rec_ < 1000)
        {
            level_my = 1;
        }
        if (rec_ >= 2000)
        {
            level_my = (int)(rec_ / 1000);
        }

        txt_rec_.text = "Record: " + (int)rec_+" m";
        cur_coins = PlayerPrefs.GetInt("all_coins");
        // PlayerPrefs.GetInt returns 0 for a missing key, and a negative stored balance is shown
        // as 0.
        if (cur_coins <= 0) { cur_coins = 0; }
        txt_coins_all.text = cur_coins + " coins";
    }

    // Update is called once per frame
    void Update()
    {
        // cursor_color controll
        if (cursor_mat > 0)
        {
            prev_mat.interactable = true;
        }
        // Clamps the paint cursor to 0..9 and greys out the arrow that would leave that range; the
        // arrow methods repeat these checks so that a click takes effect at once.
        if (cursor_mat <= 0)
        {
            cursor_mat = 0;
            prev_mat.interactable = false;
        }
        if (cursor_mat >= 9)
        {
            cursor_mat = 9;
            next_mat.interactable = false;
        }
        if (cursor_mat < 9)
        {
            next_mat.interactable = true;
        }

        // Same clamping for the light cursor, matching the ten entries that Hide_all_light
        // switches off.
        if (cursor_light > 0)
        {
            prev_light.interactable = true;
        }
        if (cursor_light <= 0)
        {
            cursor_light = 0;
            prev_light.interactable = false;
        }
        if (cursor_light >= 9)
        {
            cursor_light = 9;
            next_light.interactable = false;
        }
        if (cursor_light < 9)
        {
            next_light.interactable = true;
        }

        // button wallet
        txt_magnit.text = ( cur_magnet + "/" + level_my);
        txt_shield.text =(cur_shield + "/" + level_my);
        txt_x2.text = (cur_x2 + "/" + level_my);

        // Shows the price of the next purchase: with count_buy_light at 1, the light text reads
        // price: 300 and its button needs at least 300 coins.
        txt_count_buy_mat.text = ("price: "+(count_buy_mat + 1) * 100);
        txt_count_buy_light.text = ("price: " + (count_buy_light + 1) * 150);
        but_b_mat.interactable = cur_coins >= (count_buy_mat + 1) * 100;
        but_b_light.interactable = cur_coins >= (count_buy_light + 1) * 150;

        // These thresholds equal the amounts subtracted in buy_magnit, buy_shield and buy_x2, and
        // this per-frame gate is the only balance check before those subtractions.
        if (cur_coins >= 500)
        {
            but_magnit.interactable = true;
        }
        if (cur_coins < 500)
        {
            but_magnit.interactable = false;
        }
        if(cur_coins >= 250)
        {
            but_shield.interactable = true;
        }
        if (cur_coins < 250)
        {
            but_shield.interactable = false;
        }
        if (cur_coins >= 750)
        {
            but_x2.interactable = true;
        }
        if (cur_coins < 750)
        {
            but_x2.interactable = false;
        }


    }

    /// <summary>
    /// Spends 500 coins and saves both the new balance and the magnet count at once.
    /// </summary>
    public void buy_magnit()
    {
        cur_coins -= 500;
        PlayerPrefs.SetInt("all_coins", cur_coins);
        txt_coins_all.text = cur_coins + " coins";
        cur_magnet++;
        PlayerPrefs.SetInt("magneto_count", cur_magnet);
    }
    public void buy_shield()
    {
        cur_coins -= 250;
        PlayerPrefs.SetInt("all_coins", cur_coins);
        txt_coins_all.text = cur_coins + " coins";
        cur_shield++;
        PlayerPrefs.SetInt("shield_count", cur_shield);


    }
    /// <summary>
    /// Same pattern as buy_magnit and buy_shield, with a cost of 750 coins.
    /// </summary>
    public void buy_x2()
    {
        cur_coins -= 750;
        PlayerPrefs.SetInt("all_coins", cur_coins);
        txt_coins_all.text = cur_coins + " coins";
        cur_x2++;
        PlayerPrefs.SetInt("x2_count", cur_x2);
    }

    public void view_info()
    {
        // wallet  
        count_buy_mat = PlayerPrefs.GetInt("count_buy_mat");
        count_buy_light = PlayerPrefs.GetInt("count_buy_light");

        cur_coins = PlayerPrefs.GetInt("all_coins");
        // Paint and light buttons follow the balance read here; Update keeps them in step after a buy.
        if (cur_coins >= (count_buy_mat + 1) * 100)
        {
            but_b_mat.interactable = true;
        }
        if (cur_coins < (count_buy_mat + 1) * 100)
        {
            but_b_mat.interactable = false;
        }
        if (cur_coins >= (count_buy_light + 1) * 150)
        {
            but_b_light.interactable = true;
        }
        if (cur_coins < (count_buy_light + 1) * 150)
        {
            but_b_light.interactable = false;
        }
                
        cur_shield = PlayerPrefs.GetInt("shield_count");
        cur_magnet = PlayerPrefs.GetInt("magneto_count");
        cur_x2 = PlayerPrefs.GetInt("x2_count");

        // Plain rec_ / 1000, so a record under 1000 gives 0 here unless the caller raises it
        // afterwards, as Start does.
        level_my = (int)(rec_ / 1000);

        //other 
        cur_coins = PlayerPrefs.GetInt("all_coins");
        if (cur_coins <= 0) { cur_coins = 0; }
        txt_coins_all.text = cur_coins + " coins";
    }
    // menu meneger
    public void view_mainMenu()
    {
        // Each view method activates one panel and deactivates the rest; der_light[0] lights the
        // main menu, der_light[1] lights the shop, and mesh is shown only in the shop.
        pnl_main.SetActive(true);
        pnl_play.SetActive(false);
        menuLightBack.SetActive(true);
        pnl_shops.SetActive(false);
        pnl_input.SetActive(false);
        der_light[0].SetActive(true);
        der_light[1].SetActive(false);
        mesh.SetActive(false);
    }
    public void view_play()
    {
        
        menuLightBack.SetActive(false);
        pnl_main.SetActive(false);
        pnl_play.SetActive(true);
        pnl_shops.SetActive(false);
        pnl_input.SetActive(false);
    }
    public void view_shop()
    {
        der_light[0].SetActive(false);
        der_light[1].SetActive(true);
        menuLightBack.SetActive(false);
        pnl_main.SetActive(false);
        pnl_play.SetActive(false);
        pnl_shops.SetActive(true);
        pnl_input.SetActive(false);
        mesh.SetActive(true);

        // Entering the shop re-reads the saved light and shows only that one, clearing any light
        // left on from the main menu.
        c_light = PlayerPrefs.GetInt("cur_light");
        Hide_all_light();
        o_light[c_light].SetActive(true);
    }


    public void view_imput()
    {
        menuLightBack.SetActive(false);
        pnl_main.SetActive(false);
        pnl_play.SetActive(false);
        pnl_shops.SetActive(false);
        pnl_input.SetActive(true);

    }

   // material shop 
    public void prev_mat_()
    {
        // Moves the paint cursor back, clamps it, updates both arrows, and previews
        // mat[cursor_mat] on o_main without saving it; Clouse_paint or buy_mat decides what stays.
        cursor_mat--;
        if (cursor_mat > 0)
        {
            prev_mat.interactable = true;
        }
        if (cursor_mat <= 0)
        {
            cursor_mat = 0;
            prev_mat.interactable = false;
        }
        if (cursor_mat >= 9)
        {
            cursor_mat = 9;
            next_mat.interactable = false;
        }
        if (cursor_mat < 9)
        {
            next_mat.interactable = true;
        }
        o_main.GetComponent<Renderer>().material = mat[cursor_mat];

    }
    public void next_mat_()
    {
        // Forward counterpart of prev_mat_; the clamp to 9 runs before mat is indexed, so mat
        // needs at least ten entries.
        cursor_mat++;
        if (cursor_mat >= 9)
        {
            cursor_mat = 9;
            next_mat.interactable = false;
        }
        if (cursor_mat < 9)
        {
            next_mat.interactable = true;
        }
        if (cursor_mat > 0)
        {
            prev_mat.interactable = true;
        }
        if (cursor_mat <= 0)
        {
            cursor_mat = 0;
            prev_mat.interactable = false;
        }
        o_main.GetComponent<Renderer>().material = mat[cursor_mat];

    }
    public void Clouse_paint()
    {
        // Discards the preview: reloads the saved paint, reapplies it, and moves the cursor back
        // to it.
        c_main = PlayerPrefs.GetInt("cur_main");
        o_main.GetComponent<Renderer>().material = mat[c_main];
        cursor_mat = c_main;
    }
    public void buy_mat()
    {
        // The count is raised before the charge, so count_buy_mat * 100 equals the price shown
        // before the click: at count 2 the text says 300, the count becomes 3, 300 coins are
        // taken, and the text moves to 400. The previewed cursor_mat becomes the saved paint.
        count_buy_mat += 1;
        PlayerPrefs.SetInt ("count_buy_mat", count_buy_mat);
        
        txt_count_buy_mat.text = ("price: "+ (count_buy_mat + 1) * 100);
        c_main = cursor_mat;
        PlayerPrefs.SetInt("cur_main", c_main);
        o_main.GetComponent<Renderer>().material = mat[c_main];
        cur_coins -= (count_buy_mat * 100);
        PlayerPrefs.SetInt("all_coins", cur_coins);
        txt_coins_all.text = cur_coins + " coins";
    }
    //light shop 
    public void buy_light()
    {
        // Same charging order as buy_mat, in steps of 150: at count 1 the price is 300, the count
        // becomes 2, and 300 coins are taken. The cursor light is then saved and left as the only
        // light shown.
        count_buy_light += 1;
        PlayerPrefs.SetInt("count_buy_light", count_buy_light);
        txt_count_buy_light.text  = ("price: " + (count_buy_light + 1) * 150);
        c_light = cursor_light;
        PlayerPrefs.SetInt("cur_light", c_light);
       
        cur_coins -= (count_buy_light * 150);
        PlayerPrefs.SetInt("all_coins", cur_coins);
        txt_coins_all.text = cur_coins + " coins";
        Hide_all_light();
        o_light[c_light].SetActive(true);
    }
    public void prev_light_()
    {

        // Moves the light cursor back, clamps it, updates the arrows, and shows only that light as
        // a preview without saving it.
        cursor_light--;
        if (cursor_light >= 9)
        {
            cursor_light = 9;
            next_light.interactable = false;
        }
        if (cursor_light < 9)
        {
            next_light.interactable = true;
        }
        if (cursor_light > 0)
        {
            prev_light.interactable = true;
        }
        if (cursor_light <= 0)
        {
            cursor_light = 0;
            prev_light.interactable = false;
        }
        Hide_all_light();
        o_light[cursor_light].SetActive(true);

    }
    public void next_light_()
    {
        cursor_light++;
        if (cursor_light >= 9)
        {
            cursor_light = 9;
            next_light.interactable = false;
        }
        if (cursor_light < 9)
        {
            next_light.interactable = true;
        }
        if (cursor_light > 0)
        {
            prev_light.interactable = true;
        }
        if (cursor_light <= 0)
        {
            cursor_light = 0;
            prev_light.interactable = false;
        }
        Hide_all_light();
        o_light[cursor_light].SetActive(true);
    }
    public void Clouse_light()
    {
        // Reverts the light preview to the saved c_light, as Clouse_paint does for paint.
        Hide_all_light();
        o_light[c_light].SetActive(true);
        cursor_light = c_light;
    }
    public void Hide_all_light()
    {
        // Indexes 0 through 9 directly, so o_light must hold at least ten objects; each light
        // switch calls this first so that only one light ends up visible.
        o_light[0].SetActive(false);
        o_light[1].SetActive(false);
        o_light[2].SetActive(false);
        o_light[3].SetActive(false);
        o_light[4].SetActive(false);
        o_light[5].SetActive(false);
        o_light[6].SetActive(false);
        o_light[7].SetActive(false);
        o_light[8].SetActive(false);
        o_light[9].SetActive(false);
    }

    //play control
    public void Start_singl()
    {
        // Loads scenes by build index: 1 for single play, 2 for double.
        SceneManager.LoadScene(1);
    }
    public void Start_double()
    {
        SceneManager.LoadScene(2);
    }

    public void quit()
    {
        // Writes pending PlayerPrefs changes to disk before the application exits.
        PlayerPrefs.Save();
        Application.Quit();
            
    }
}
