/*
 * Runs the HUD and end-of-run panels for one- or two-player play. Start loads the saved record and
 * coin total, finds players by tag, sets time scale to 1 and hides both result panels. Update then
 * refreshes distance and coin text every frame, measuring each player from this manager's own
 * position. The public add_coins methods keep running totals in PlayerPrefs. Call_GameOver shows
 * single-player results and may store a new record, Call_GameOver1 and Call_GameOver2 name the
 * two-player winner, and the restart and menu methods call Save_my on the player's PLcontrol
 * before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ManagerGAme : MonoBehaviour
{
    /// <summary>
    /// Read in Start and Update; Player2 and the second set of text fields are only used when true.
    /// </summary>
    public bool two_pl;
    public bool f, s;


    public GameObject Player;
    private float dist_;
    public Text txt_distance;

    public GameObject Player2;
    private float dist_2;
    public Text txt_distance2;

    public int all_coins, current_coins;
    public Text txt_current_coins;
    public int countAddCoins;
 
    public int all_coins1, current_coins1;
    public Text txt_current_coins1;
    public int countAddCoins1;

    public int all_coins2, current_coins2;
    public Text txt_current_coins2;
    public int countAddCoins2;

    public GameObject pnl_gameOver;
    public Text txt_dist_over;
    public Text txt_record_over;
    public Text txt_cur_revive;
    public Text txt_all_coins;
    public Text txt_level_over;
    /// <summary>
    /// Set to 0 in Start; the shown level is this halved with integer division, so 5 shows Level:
    /// 2.
    /// </summary>
    public int cur_lvl_over;

    public GameObject pnl_gameOver2;
    public Text who_wins;

    public int revive;

    public AudioSource[] as_musik;

    public float rec_dict;
    void Start()
    {
    // PlayerPrefs returns 0 when no record has been saved.
    rec_dict = PlayerPrefs.GetFloat("rec_dict");

    cur_lvl_over = 0;
        Player = GameObject.FindGameObjectWithTag("Player");

        // Coins carry over from the saved all_coins value, and a negative value is raised to 0.
        current_coins = PlayerPrefs.GetInt("all_coins");
        if (current_coins <= 0)
        {
            current_coins = 0;
            }

        if (two_pl == true) {  Player2 = GameObject.FindGameObjectWithTag("Player2");   }
        Time.timeScale = 1;        pnl_gameOver.SetActive(false);                pnl_gameOver2.SetActive(false);
    }
    void Update()
    {
            if (two_pl == false)
        {
        // Straight-line distance, truncated for display, so 12.9 shows 12.
        dist_ = Vector3.Distance(this.gameObject.transform.position, Player.transform.position);
        txt_distance.text = "Distance: " + (int)dist_;
        txt_current_coins.text = " " + current_coins + " Coins";
        }
            
        if(two_pl == true)
        {
        dist_ = Vector3.Distance(this.gameObject.transform.position, Player.transform.position);
        txt_distance.text = "Distance: " + (int)dist_;
        txt_current_coins1.text = "Coins: " + current_coins1;

        dist_2 = Vector3.Distance(this.gameObject.transform.position, Player2.transform.position);
            txt_distance2.text = " " + (int)dist_2 + " Distance";
        txt_current_coins2.text = " " + current_coins2 + " Coins";
        }
    }
        
        public void add_coins()
    {
        // current_coins already starts from the saved total, so writing it back keeps the total:
        // saved 10 plus countAddCoins 5 stores 15.
        current_coins += countAddCoins;
        all_coins = PlayerPrefs.GetInt("all_coins");
        all_coins += current_coins;
        PlayerPrefs.SetInt("all_coins", current_coins);
    }

    public void add_coins1()
    {
        // Same scheme under key all_coins1; Start does not load current_coins1, so it begins at
        // its serialized value.
        current_coins1 += countAddCoins1;
        all_coins1 = PlayerPrefs.GetInt("all_coins1");
        all_coins1 += current_coins1;
        PlayerPrefs.SetInt("all_coins1", current_coins1);
    }

    public void add_coins2()
    {
        current_coins2 += countAddCoins2;
        all_coins2 = PlayerPrefs.GetInt("all_coins2");
        all_coins2 += current_coins2;
        PlayerPrefs.SetInt("all_coins2", current_coins2);
    }

    public void Call_GameOver()
    {

        // Both sides are truncated first, so a record of 50.2 and a distance of 50.9 count as
        // equal and nothing is saved.
        if ((int)rec_dict == (int)dist_)
        {
            txt_record_over.text = "record: " + (int)rec_dict + " m";
            txt_dist_over.text = "Distance: " + (int)dist_ + " m";
        }

        if ((int)rec_dict < (int)dist_)
        {
            txt_record_over.text = "New record: " + (int)dist_ + " m";
            txt_dist_over.text = "Distance: " + (int)dist_ + " m";

            // The full float distance is saved, while rec_dict in memory keeps its old value.
            PlayerPrefs.SetFloat("rec_dict", dist_);
        }

        if ((int)rec_dict > (int)dist_)
        {
            txt_record_over.text = "record: " + (int)rec_dict + " m";
            txt_dist_over.text = "Distance: " + (int)dist_ + " m";
        }

        all_coins = PlayerPrefs.GetInt("all_coins");
        txt_all_coins.text = "Coins: " + all_coins;

        txt_level_over.text = "Level: " + (cur_lvl_over/2);
        // The coin text was filled from the stored value before this write, so it shows the total
        // as it stood before this call.
        PlayerPrefs.SetInt("all_coins", current_coins);

        pnl_gameOver.SetActive(true);
        // as_musik needs at least two entries, or this throws IndexOutOfRangeException.
        as_musik[0].mute = true;
        as_musik[1].mute = true;
    }

    /// <summary>
    /// Shows the shared two-player panel naming Player 2, and Call_GameOver2 does the same for
    /// Player 1.
    /// </summary>
    public void Call_GameOver1()
    {
        pnl_gameOver2.SetActive(true);
        who_wins.text = "Player 2 wins!";

        as_musik[0].mute = true;
        as_musik[1].mute = true;
    }

    public void Call_GameOver2()
    {
        pnl_gameOver2.SetActive(true);
        who_wins.text = "Player 1 wins!";

        as_musik[0].mute = true;
        as_musik[1].mute = true;
    }

    public void call_restart()
    {
        // Player must hold a PLcontrol, or GetComponent returns null and Save_my throws.
        Player.GetComponent<PLcontrol>().Save_my();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        revive--;
    }

    public void call_mainMenu()
    {
        Player.GetComponent<PLcontrol>().Save_my();
        // Build index 0 is loaded instead of the current scene.
        SceneManager.LoadScene(0);
    }
}
