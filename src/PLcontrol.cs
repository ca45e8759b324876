/*
 * Drives one player-controlled rigidbody in a runner game. It handles sideways steering by
 * impulses and three timed power-ups (shield, magnet, double coins) whose stocks are capped by a
 * level taken from the saved record. It also handles pickups through triggers, wall crashes,
 * pause, and a slow-motion fade into ManagerGAme's game-over call. Start loads the record, the
 * power-up stocks and the cosmetic choices from PlayerPrefs. Update then runs the pause, the
 * power-up timers, the UI and the death slow-down each frame, reading the counters and the dead_
 * flag that collisions and triggers change. In two-player mode each instance is flagged as first
 * or second player, reads its own axis and keys, and reports to that player's ManagerGAme methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLcontrol : MonoBehaviour {
	//если 2 плеера включён то делим кнопки от 1 и 2 игрока
	public bool twoPlayers;
	/// <summary>
	/// When twoPlayers is set, these choose which axis, keys and ManagerGAme coin and game-over
	/// methods this instance uses; the single-player paths never read them.
	/// </summary>
	public bool first_player;
	public bool second_player;

	Rigidbody rb_;  
	
	public float speed_;
	  
	/// <summary>
	/// Impulse applied left or right on each steering step; only the sign of the input axis
	/// matters, not its size.
	/// </summary>
	public float straff_;

	public float axis_;

	public float a_;

	/// <summary>
	/// 0 while alive and 1 after a crash (set by Dead_wall); once it is 1, steering and power-up
	/// input stop and Update starts slowing time.
	/// </summary>
	public int dead_;

	public ManagerGAme MG_;

	  public Animator an_;

	  public GameObject decal_wall, decal_coins, decal_shild, decal_magnet, decal_x2;

	  public AudioSource as_item;
	  public AudioClip ac_coins, ac_shield, ac_magnit, ac_x2, ac_wall, ac_wall_destroy;

	  public SphereCollider trig_player;
	//сфера призывающая монетки

	public GameObject obj_main ;
	public Material[]mat;
	public int cur_main;

	public GameObject[]obj_light;
	public int cur_light;


	  /// <summary>
	  /// Each power-up keeps an active flag (0 or 1) and a stock count; pickups only raise the
	  /// stock while it is below lvl_.
	  /// </summary>
	  public int shield_active; 
	  public int shield_count;
	  public GameObject shield_ico;
	  public Image line_shield;
	  public Text txt_shield;
	  public Button but_shild;
	  //------------
	  public int magneto_active; 
	  public int magneto_count;
	  public Text txt_magnet;
	  public GameObject magneto_ico;
	  public Image line_magneto;
	  public Button but_amgnet;
	  //------------
	  public int x2_active; 
	  public int x2_count;
	  public Text txt_x2;
	  public GameObject x2_ico;
	  public Image line_x2;
	  public Button but_x2;

	  public int clock_active,clock_count;

	  /// <summary>
	  /// Cap on each power-up stock and the denominator of the "count/cap" labels; derived from the
	  /// saved record in Start.
	  /// </summary>
	  public int lvl_;

	  public float rec_;

	  public GameObject pnl_paused;

	  /// <summary>
	  /// 0 while running and 1 while paused; toggled by the P key or Resume and applied in Update.
	  /// </summary>
	  public int pause_mode;



	  void Start () {

	    rb_ = GetComponent<Rigidbody> ();
	    an_ = GetComponent<Animator> ();

		pause_mode = 0;

		// Update sets the radius to 0.6 on every live frame while the magnet is inactive, so this
		// value holds only until then.
		trig_player.radius = 0.55f;

		dead_ = 0;
		// The record, the level cap and the stocks are loaded only in single-player mode; in
		// two-player mode they keep their Inspector values.
		if (twoPlayers == false) {
			rec_ = PlayerPrefs.GetFloat ("rec_dict");

			if (rec_ < 2000) {
				lvl_ = 1;
			}
			if (rec_ >= 2000) {
				// The cast applies to rec_ before the division, so this is integer division: a
				// record of 3750 gives 3750 / 1000 = 3, and 2000 gives 2.
				lvl_ = (int)rec_ / 1000;
			}

			x2_count = PlayerPrefs.GetInt ("x2_count");
			txt_x2.text = "" + x2_count + "/" + lvl_;

			magneto_count = PlayerPrefs.GetInt ("magneto_count");
			txt_magnet.text = "" + magneto_count + "/" + lvl_;

			shield_count = PlayerPrefs.GetInt ("shield_count");
			txt_shield.text = "" + shield_count + "/" + lvl_;
		}
		// A missing key reads as 0, which selects the first light and material; a saved index must
		// be within the array bounds.
		cur_light = PlayerPrefs.GetInt ("cur_light");		
		obj_light[cur_light].SetActive(true);

		cur_main = PlayerPrefs.GetInt ("cur_main");		
		obj_main.GetComponent<Renderer>().material  = mat[cur_main];

	}
	 

	void FixedUpdate () {

		// Single-player steering runs per physics step; two-player steering is done in Update per
		// frame with separate axes.
		if (dead_ == 0 && twoPlayers == false) {
			if (Input.GetAxis ("Horizontal") < 0){
				rb_.AddForce (Vector3.left * straff_, ForceMode.Impulse);
			}

			if (Input.GetAxis ("Horizontal") > 0){
				rb_.AddForce (Vector3.right * straff_, ForceMode.Impulse);
			}
		}
	}

	void Update() {


		// Pause is applied only while no player of the round has crashed, so the death slow-down
		// below can drive Time.timeScale without being reset to 1.
		if (dead_ == 0 && (twoPlayers == false || (MG_.Player.GetComponent<PLcontrol>().dead_ == 0 && MG_.Player2.GetComponent<PLcontrol>().dead_ == 0))) {
			//пауза игры
			if (Input.GetKeyDown (KeyCode.P)){
				pause_mode = pause_mode + 1;
				if (pause_mode > 1) {
					pause_mode = 0;
				}
			}
			if (pause_mode == 0) {
				pnl_paused.SetActive (false);
				AudioListener.pause= false;
				Time.timeScale = 1;
			}
			if (pause_mode == 1) {
				pnl_paused.SetActive (true);
				AudioListener.pause= true;
				Time.timeScale = 0;
			}
		}



		if (twoPlayers == false) {

		if (dead_ == 0) {

			//активация защиты
				if (shield_active == 0 && shield_count > 0) {
					// The button and key work only while the shield is idle and stock remains;
					// go_shield spends one unit.
					but_shild.interactable = true;
					if (Input.GetKeyDown ("w")) {
						go_shield ();
					}
				}
				if (shield_active == 1) {
					but_shild.interactable = false;
					shield_ico.SetActive (true);
					// Drains 0.1 per second of scaled time, so a full bar lasts about 9.9 seconds
					// and freezes while timeScale is 0; reaching 0.01 ends the effect and refills
					// the bar for next use.
					line_shield.fillAmount -= Time.deltaTime*0.1f;
					if (line_shield.fillAmount <= 0.01f) {
						shield_active = 0;
						shield_ico.SetActive (false);
						line_shield.fillAmount = 1;
					}
				}
				else {
					shield_ico.SetActive (false);
				}
				if (shield_count <= 0) {
					but_shild.interactable = false;
				}

			//активация магнита
				if (magneto_active == 0 && magneto_count > 0) {
					but_amgnet.interactable = true;
					if (Input.GetKeyDown ("e")) {
						go_magnet ();
					}
				}

				if (magneto_active == 1) {
					but_amgnet.interactable = false;
					magneto_ico.SetActive (true);
					line_magneto.fillAmount -= Time.deltaTime*0.1f;
					if (line_magneto.fillAmount <= 0.01f) {
						magneto_active = 0;
						magneto_ico.SetActive (false);
						line_magneto.fillAmount = 1;
						// Shrinking the trigger back ends the coin pull that go_magnet's radius of
						// 6 created.
						trig_player.radius = 0.6f;

					}
				}
				else {
					magneto_ico.SetActive (false);
					trig_player.radius = 0.6f;

				}

			//активация x2
				if (x2_active == 0 && x2_count > 0) {
					but_x2.interactable = true;
					if (Input.GetKeyDown("q")) {
						go_x2 ();
					}
				}
				if (x2_active == 1) {
					but_x2.interactable = false;
					x2_ico.SetActive (true);
					line_x2.fillAmount -= Time.deltaTime*0.1f;
					if (line_x2.fillAmount <= 0.01f) {
						x2_active = 0;
						x2_ico.SetActive (false);
						line_x2.fillAmount = 1;
					}
				}
				else {
					x2_ico.SetActive (false);
				}
		}
		}else {

			if (dead_ == 0) {


		// если игра вдвоём
				if (first_player == true) {
					if (Input.GetAxis ("HorizontalAD") < 0) {
						rb_.AddForce (Vector3.left * straff_, ForceMode.Impulse);
					}

					if (Input.GetAxis ("HorizontalAD") > 0) {
						rb_.AddForce (Vector3.right * straff_, ForceMode.Impulse);
					}
					//активация защиты
						if (shield_active == 0 && shield_count > 0) {
							but_shild.interactable = true;
							if (Input.GetKeyDown ("w")) {
								go_shield ();
							}
						}
						if (shield_active == 1) {
							but_shild.interactable = false;
							shield_ico.SetActive (true);
							line_shield.fillAmount -= Time.deltaTime*0.1f;
							if (line_shield.fillAmount <= 0.01f) {
								shield_active = 0;
								shield_ico.SetActive (false);
								line_shield.fillAmount = 1;
							}
						}
						else {
							shield_ico.SetActive (false);
						}
						if (shield_count <= 0) {
							but_shild.interactable = false;
						}

					//активация магнита
						if (magneto_active == 0 && magneto_count > 0) {
							but_amgnet.interactable = true;
							if (Input.GetKeyDown ("e")) {
								go_magnet ();
							}
						}

						if (magneto_active == 1) {
							but_amgnet.interactable = false;
							magneto_ico.SetActive (true);
							line_magneto.fillAmount -= Time.deltaTime*0.1f;
							if (line_magneto.fillAmount <= 0.01f) {
								magneto_active = 0;
								magneto_ico.SetActive (false);
								line_magneto.fillAmount = 1;
								trig_player.radius = 0.6f;

							}
						}
						else {
							magneto_ico.SetActive (false);
							trig_player.radius = 0.6f;

						}

					//активация x2
						if (x2_active == 0 && x2_count > 0) {
							but_x2.interactable = true;
							if (Input.GetKeyDown("q")) {
								go_x2 ();
							}
						}
						if (x2_active == 1) {
							but_x2.interactable = false;
							x2_ico.SetActive (true);
							line_x2.fillAmount -= Time.deltaTime*0.1f;
							if (line_x2.fillAmount <= 0.01f) {
								x2_active = 0;
								x2_ico.SetActive (false);
								line_x2.fillAmount = 1;
							}
						}
						else {
							x2_ico.SetActive (false);
						}
				}

				// Second player steers with the HorizontalArr axis and uses keypad 2, 3 and 1 for
				// shield, magnet and x2.
				if (second_player == true) {
					if (Input.GetAxis ("HorizontalArr") < 0) {
						rb_.AddForce (Vector3.left * straff_, ForceMode.Impulse);
					}

					if (Input.GetAxis ("HorizontalArr") > 0) {
						rb_.AddForce (Vector3.right * straff_, ForceMode.Impulse);
					}


					//активация защиты
						if (shield_active == 0 && shield_count > 0) {
							but_shild.interactable = true;
							if (Input.GetKeyDown (KeyCode.Keypad2)) {
								go_shield ();
							}
						}
						if (shield_active == 1) {
							but_shild.interactable = false;
							shield_ico.SetActive (true);
							line_shield.fillAmount -= Time.deltaTime*0.1f;
							if (line_shield.fillAmount <= 0.01f) {
								shield_active = 0;
								shield_ico.SetActive (false);
								line_shield.fillAmount = 1;
							}
						}
						else {
							shield_ico.SetActive (false);
						}
						if (shield_count <= 0) {
							but_shild.interactable = false;
						}

					//активация магнита
						if (magneto_active == 0 && magneto_count > 0) {
							but_amgnet.interactable = true;
							if (Input.GetKeyDown (KeyCode.Keypad3)) {
								go_magnet ();
							}
						}

						if (magneto_active == 1) {
							but_amgnet.interactable = false;
							magneto_ico.SetActive (true);
							line_magneto.fillAmount -= Time.deltaTime*0.1f;
							if (line_magneto.fillAmount <= 0.01f) {
								magneto_active = 0;
								magneto_ico.SetActive (false);
								line_magneto.fillAmount = 1;
								trig_player.radius = 0.6f;

							}
						}
						else {
							magneto_ico.SetActive (false);
							trig_player.radius = 0.6f;
						}

					//активация x2
						if (x2_active == 0 && x2_count > 0) {
							but_x2.interactable = true;
							if (Input.GetKeyDown(KeyCode.Keypad1)) {
								go_x2 ();
							}
						}
						if (x2_active == 1) {
							but_x2.interactable = false;
							x2_ico.SetActive (true);
							line_x2.fillAmount -= Time.deltaTime*0.1f;
							if (line_x2.fillAmount <= 0.01f) {
								x2_active = 0;
								x2_ico.SetActive (false);
								line_x2.fillAmount = 1;
							}
						}
						else {
							x2_ico.SetActive (false);
						}

				}
			}
		}
		// Runs every frame in any mode, alive or dead, so a button with an empty stock is always
		// shown as disabled.
		if (magneto_count <= 0) {
			but_amgnet.interactable = false;
		}
		if (shield_count <= 0) {
			but_shild.interactable = false;
		}
		if (x2_count <= 0) {
			but_x2.interactable = false;
		}

		txt_shield.text = "" + shield_count + "/" + lvl_;
		txt_magnet.text = "" + magneto_count + "/" + lvl_;
		txt_x2.text = "" + x2_count + "/" + lvl_;

		if (dead_ == 1) {
			if (twoPlayers == false) {
				// Time.deltaTime itself shrinks with timeScale, so the fall is roughly geometric:
				// at 60 frames per second each frame keeps about 29/30 of the scale, so it reaches
				// 0.05 after about 90 frames, where game over is called and time stops.
				Time.timeScale -= Time.deltaTime * 2;
				if (Time.timeScale <= 0.05f) {
					MG_.Call_GameOver ();
					Time.timeScale = 0;
				}
			} 
			if (twoPlayers == true) {
				if (first_player == true) {
					Time.timeScale -= Time.deltaTime * 2;
					if (Time.timeScale <= 0.05f) {
						MG_.Call_GameOver1 ();
						Time.timeScale = 0;
					}
				}
				if (second_player == true) {
					Time.timeScale -= Time.deltaTime * 2;
					if (Time.timeScale <= 0.05f) {
						MG_.Call_GameOver2 ();
						Time.timeScale = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Toggles pause_mode exactly as the P key does; the panel, audio and timeScale change on the
	/// next Update, and only while nobody has crashed.
	/// </summary>
	public void Resume() {
		pause_mode = pause_mode + 1;
		if (pause_mode > 1) {
			pause_mode = 0;
		}
	}

	/// <summary>
	/// The caller must make sure stock remains; Update calls it only when the shield is idle and
	/// shield_count is above 0. The lowered count is saved to PlayerPrefs at once, while pickups
	/// are saved only by Save_my.
	/// </summary>
	public void go_shield(){
		shield_count = shield_count - 1;
		shield_active = 1;

		PlayerPrefs.SetInt ("shield_count", shield_count);

		txt_shield.text = "" + shield_count + "/" + lvl_;

	}

	public void go_magnet(){
		magneto_count = magneto_count - 1;
		magneto_active = 1;
		// A radius of 6 widens the trigger sphere so that coins inside it reach OnTriggerEnter;
		// Update restores 0.6 when the timer ends.
		trig_player.radius = 6;

		PlayerPrefs.SetInt ("magneto_count", magneto_count);


		txt_magnet.text = "" + magneto_count + "/" + lvl_;
	}

	public void go_x2(){
		x2_count = x2_count - 1;
		x2_active = 1;

		PlayerPrefs.SetInt ("x2_count", x2_count);


		txt_x2.text = "" + x2_count + "/" + lvl_;
	}

	void OnCollisionEnter(Collision collision) {
		//если сталкиваются 
		if (collision.gameObject.tag == "Wall") {
			// Without a shield, a wall hit leaves a decal, plays the crash sound and marks the
			// player dead.
			if (shield_active == 0) {
				Instantiate (decal_wall, gameObject.transform.position, Quaternion.identity);
				as_item.PlayOneShot (ac_wall);

				Dead_wall ();

			}
			if (shield_active == 1) {
				Destroy (collision.gameObject);

				// With a shield, the wall is removed and the player gets a forward push of 15
				// instead of dying.
				rb_.AddForce (Vector3.forward * 15, ForceMode.Impulse);

				as_item.PlayOneShot (ac_wall_destroy);

				// One decal is spawned at each contact point, so a hit with several contacts
				// leaves several decals.
				foreach (ContactPoint contact in collision.contacts) {
					Instantiate (decal_wall, contact.point, Quaternion.identity);
					Destroy (collision.gameObject);
				}
			}

		}	
	}		

	public void Dead_wall(){
		dead_ = 1;
	}


	//смотрим сколько монеток накинуть
	void view_add_coins(){
		if (twoPlayers == false) {
			
			if (x2_active == 0) {
				MG_.countAddCoins = 1;
				MG_.add_coins ();
			}
			if (x2_active == 1) {
				MG_.countAddCoins = 2;
				MG_.add_coins ();
			}

		}
		if (twoPlayers == true) {
			if (first_player == true) {
				if (x2_active == 0) {
					MG_.countAddCoins1 = 1;
					MG_.add_coins1 ();
				}
				if (x2_active == 1) {
					MG_.countAddCoins1 = 2;
					MG_.add_coins1 ();
				}
			}

			if (second_player == true) {
				if (x2_active == 0) {
					MG_.countAddCoins2 = 1;
					MG_.add_coins2 ();
				}
				if (x2_active == 1) {
					MG_.countAddCoins2 = 2;
					MG_.add_coins2 ();
				}
			}
		}
	}

	//собираем различные бонусы
	void OnTriggerEnter( Collider other ){
		
		if (other.tag == "Coin") {

			view_add_coins ();

			Instantiate (decal_coins, gameObject.transform.position, Quaternion.identity);

			as_item.PlayOneShot (ac_coins);

			Destroy (other.gameObject);
		}

		if (other.tag == "Shield") {
			// With lvl_ 3 and shield_count 3 the pickup is ignored; at 2 it raises the count to 3.
			if (shield_count < lvl_) {
				shield_count++;
				txt_shield.text = "" + shield_count + "/" + lvl_;

				Instantiate (decal_shild, gameObject.transform.position, Quaternion.identity);

				as_item.PlayOneShot (ac_shield);
				Destroy (other.gameObject);
			}
		}

		if (other.tag == "Magnito") {
			if (magneto_count < lvl_) {
				magneto_count++;
				txt_magnet.text = "" + magneto_count + "/" + lvl_;

				Instantiate (decal_magnet, gameObject.transform.position, Quaternion.identity);

				as_item.PlayOneShot (ac_magnit);
				Destroy (other.gameObject);
			}
		}

		if (other.tag == "x2") {
			if (x2_count < lvl_) {
				x2_count++;
				txt_x2.text = "" + x2_count + "/" + lvl_;

				Instantiate (decal_x2, gameObject.transform.position, Quaternion.identity);

				as_item.PlayOneShot (ac_x2);
				Destroy (other.gameObject);
			}
		}


		// Clock pickups have no cap and no effect or sound here beyond the counter.
		if (other.tag == "Clock") {
			clock_count++;
			Destroy (other.gameObject);
		}


		// Raises ManagerGAme's level-progress counter.
		if (other.tag == "Level") {
			MG_.cur_lvl_over++;
			Destroy (other.gameObject);
		}

		// Dead zones kill even with a shield active, unlike walls.
		if (other.tag == "Dead") {
			Dead_wall ();
		}

	}

	/// <summary>
	/// Writes all three current stocks to PlayerPrefs, including units gained from pickups that the
	/// go_ methods do not save.
	/// </summary>
	public void Save_my(){

		//сохраняем результат улучшений в префы
		PlayerPrefs.SetInt ("x2_count", x2_count);
		PlayerPrefs.SetInt ("magneto_count", magneto_count);
		PlayerPrefs.SetInt ("shield_count", shield_count);
	}
		
	}
