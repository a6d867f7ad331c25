/*
 * Drives one networked snake in a top-down Photon game: the owning client steers the head from
 * input axes in FixedUpdate, while every copy raycasts ahead in Update to eat food, grow, or die
 * on foreign tails and objects tagged Finish, and also spawns food near the head. Body parts live
 * in bodyParts, appended on growth and removed when running sheds them or when Paused or Died tear
 * the snake down. Pause, death and shedding go out as buffered RPCs, so every client, including
 * later joiners, repeats the same teardown. Names and scores reach WorldTextManager through
 * SendMessage.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;




public class SnakeContorller : Photon.MonoBehaviour {
  //INITIALIZATIONS
  //INITIALIZATIONS
  //INITIALIZATIONS
  public float speed;

  public float currentRot;
  public float currentRotY;

  public float RotSensitivity;

  private Vector3 lastFramePos;
  /// <summary>
  /// Distance the head moved during the last FixedUpdate, measured on every copy; drives the glow
  /// in Update.
  /// </summary>
  private float velocity;
  [Range(0, 1)]
  public float SmoothTime = 0.0f;
  #region
  public Transform Tail;


  private Vector3 PointInWorld;
  private Vector3 MousePos;
  private Vector3 direction;
  private float radius = 1f;
  private Vector3 currentSize = new Vector3(.3f, .3f, .3f);
  /// <summary>
  /// Switched between TailFollowTimeWalking and TailFollowTimeRunning by Running.
  /// </summary>
  public float bodyPartOverTimeFollow = 0.22f;
#endregion
  public List<Transform> bodyParts = new List<Transform>();

/// <summary>
/// FoodCounter is food eaten minus parts shed; currentFood indexes the next threshold in GrowAtThis
/// and only moves forward.
/// </summary>
int FoodCounter;
int currentFood;

public float SpawnFoodXSecs = 0.1f;

/// <summary>
/// Food counts at which a new tail part is added; see SizeUp.
/// </summary>
public int[] GrowAtThis;
/// <summary>
/// Indexed with Random.Range(0, 4), so at least four prefabs are needed.
/// </summary>
public GameObject[] FoodPrefab;


/// <summary>
/// Only indexes 0 and 1 are ever picked.
/// </summary>
public GameObject[] DeathObj;

public float Angle;
public float V;
public float H;

public float speedWhileRunning = 7;
public float speedWhileWalking = 4;
public float TailFollowTimeWalking = 0.22f;
public float TailFollowTimeRunning = 0.1f;


public float CurrentAngle;

public bool running;
/// <summary>
/// EverythidyRaycsat
/// </summary>
public Vector3 RayPos;
public float RayLength;
public GameObject MainMenu;
public Sprite[] Heads;


public int HeadNum;

public GameObject Minimap;

public Sprite MapIndicator;



public bool onceOver;

public string myNetworkName;




void Start () {

    MainMenu = GameObject.Find("_Manager");
    // Integer Random.Range excludes the upper bound, so HeadNum is 0 to 6 and Heads needs seven
    // sprites.
    HeadNum = UnityEngine.Random.Range(0, 7);
    GetComponent<SpriteRenderer>().sprite = Heads[HeadNum];

    // Only the owner sets the minimap indicator and registers its name on the scoreboard.
    if (photonView.isMine) {
        Minimap.GetComponent<SpriteRenderer>().sprite = MapIndicator;
        FindObjectOfType<WorldTextManager>().SendMessage("AddNewItem", PhotonNetwork.playerName, SendMessageOptions.DontRequireReceiver);

    }

  }
  void OnApplicationPause(bool Paused) {

    if (photonView.isMine == true && Paused)
    {

      // AllBuffered makes late joiners also replay the teardown of this snake.
      photonView.RPC("Paused", PhotonTargets.AllBuffered);
      MainMenu.SendMessage("GamePaused");

    }
  }

  // Update is called once per frame
  void Update () {

    //escape 
    if (Input.GetKey(KeyCode.Escape) && photonView.isMine == true)
    {

      photonView.RPC("Paused", PhotonTargets.AllBuffered);
      MainMenu.SendMessage("GamePaused");
      FindObjectOfType < WorldTextManager > ().SendMessage("RemoveItem", PhotonNetwork.playerName, SendMessageOptions.DontRequireReceiver);
    }



    V = CrossPlatformInputManager.GetAxis("Vertical");
    H = CrossPlatformInputManager.GetAxis("Horizontal");
    // Angle keeps its last value while both axes are zero.
    if (photonView.isMine == true && (V != 0 || H != 0))
    {

      // Turns the stick direction into a z rotation for transform.up: H=0, V=1 gives 0 degrees
      // (up); H=1, V=0 gives Atan2(-1, 0) = -90 degrees, which turns up toward +x.
      Angle = Mathf.Atan2(-H, V) * Mathf.Rad2Deg;
    }



    // Starts a new delayed CallFood coroutine every frame.
    SpawnFood();



    RayPos = transform.position;
    RaycastHit hit;

    // Probes RayLength ahead along the heading; this runs on every copy, so food is eaten on all
    // clients that see the hit.
    if (Physics.Raycast(RayPos,transform.up, out hit, RayLength))
    {
      if (hit.transform.tag == "Tail")
      {




        // Only the owner dies, and never on parts whose head is this snake.
        if (photonView.isMine && hit.transform.GetComponent<SnakeBody>().head != transform)
        {
          MainMenu.SendMessage("GameOver");
          FindObjectOfType<WorldTextManager>().SendMessage("RemoveItem", PhotonNetwork.playerName, SendMessageOptions.DontRequireReceiver);
          photonView.RPC("Died", PhotonTargets.AllBuffered);
          Destroy(gameObject);

        }
      }




      if (hit.transform.tag == "Food")
      {
        Destroy(hit.transform.gameObject);
        FoodCounter++;
        if (photonView.isMine)
        {
          FindObjectOfType<WorldTextManager>().SendMessage("updateOnlyScore", FoodCounter, SendMessageOptions.DontRequireReceiver);
          FindObjectOfType<WorldTextManager>().SendMessage("UpdateScore", PhotonNetwork.playerName, SendMessageOptions.DontRequireReceiver);
        }
        // Growth needs at least one existing part, since the new one spawns at the last part's
        // position.
        if (SizeUp(FoodCounter))
        {
          Transform part = Instantiate(Tail, bodyParts[bodyParts.Count - 1].position, Quaternion.identity);
          part.GetComponent<SnakeBody>().head = transform;
          bodyParts.Add(part);
        }
      }

      if (photonView.isMine && hit.transform.tag == "Finish")
      {
        MainMenu.SendMessage("GameOver");
        photonView.RPC("Died", PhotonTargets.AllBuffered);
      }

    }

    Debug.DrawLine(RayPos, hit.point,Color.red);


    // With a 0.02 s fixed step, running at 7 moves 0.14 per step and glows, while walking at 4
    // moves 0.08 and does not.
    if (velocity > 0.09f)
    {
      MakeSnakeGlow(true);
    }

    else
      MakeSnakeGlow(false);


  }

  [PunRPC]
  void Paused() {



    // Body parts are local objects, so each client removes its own copies; only the owner destroys
    // the networked head.
    foreach (Transform item in bodyParts)
    {

      Destroy(item.gameObject);
      Debug.Log("Destroyed");

    }

    if (photonView.isMine) {
        PhotonNetwork.Destroy(this.gameObject);
    }


  }






  [PunRPC]
  void Died() {



    foreach (Transform item in bodyParts)
    {

      // Each part yields one effect at the head and one at the part, so the head gets as many
      // effects as there are parts.
      Instantiate(DeathObj[UnityEngine.Random.Range(0, 2)], this.transform.position, Quaternion.identity);
      Instantiate(DeathObj[UnityEngine.Random.Range(0, 2)], item.position, Quaternion.identity);
      Destroy(item.gameObject);

    }

    /// destroy main head
    if (photonView.isMine) {
      PhotonNetwork.Destroy(this.gameObject);
    }
  }





  void FixedUpdate ()
  {

    // Only the owner moves its snake; other copies are not moved here.
    if (photonView.isMine == true) {
      Movement();


      Rotation();
      CameraFollow();
      Running();



        }

    // Measured on all copies so remote snakes glow too.
    velocity = Vector3.Magnitude(transform.position - lastFramePos);
    lastFramePos = transform.position;
  }


  ///-----------------------------------------------------



  void SpawnFood()
  {
    // Started by name so the StopCoroutine call in CallFood can find it.
    StartCoroutine("CallFood", SpawnFoodXSecs);
  }


  IEnumerator CallFood(float x) {



    yield return new WaitForSeconds(x);


    float radiusSpawn = 5.0f;

    // Each axis picks a point in a random band 5 to 10 units to either side of the head; only its
    // direction is used.
    Vector3 RNDFoodPos = new Vector3
      (UnityEngine.Random.Range(UnityEngine.Random.Range(transform.position.x - 10, transform.position.x - 5), UnityEngine.Random.Range(transform.position.x + 5, transform.position.x + 10)),

       UnityEngine.Random.Range(UnityEngine.Random.Range(transform.position.y - 10, transform.position.y - 5), UnityEngine.Random.Range(transform.position.y + 5, transform.position.y + 10)),

       0

       );






    var direction = RNDFoodPos - this.transform.position;
    // Food lands exactly radiusSpawn from the head: head (0,0) and random point (3,-4) give
    // direction (0.6,-0.8) and food at (3,-4).
    var finalPos = transform.position + direction.normalized * radiusSpawn;


    // No food spawns unless the head is strictly inside the square from -148 to 148.
    if (transform.position.x < 148)
      if (transform.position.x > -148)
        if (transform.position.y < 148)
          if (transform.position.y > -148)
    {
      Instantiate(FoodPrefab[UnityEngine.Random.Range(0, 4)], finalPos, Quaternion.identity);
    }

		// Stopping by name ends every pending CallFood on this behaviour, not just this one.
		StopCoroutine("CallFood");
  }






  /// <summary>
  /// Returns true once when x equals the next threshold and advances to the one after. With
  /// GrowAtThis {2,5}: x=2 grows, x=5 grows, and x=6 reads past the end, throws, is caught and
  /// returns false from then on.
  /// </summary>
  bool SizeUp(int x)
  {

    try
    {
      if (x == GrowAtThis[currentFood] )
      {
        currentFood++;
        return true;
      }
      else
        return false;
    }

    catch (Exception)
    {
      Debug.Log("No more to grow");
    }











return false;













  }


  void Movement() {
    transform.position += transform.up * speed * Time.deltaTime;
  }





  void Rotation() {


    // Sets the z angle absolutely from Angle each step.
    transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, Angle));


  }


  void CameraFollow() {

    Transform target = GameObject.FindGameObjectWithTag("MainCamera").transform;
    // A fresh zero velocity each call means SmoothDamp carries no speed between steps; the camera
    // z stays pinned at -10.
    Vector3 velocity = Vector3.zero;


    target.position = Vector3.SmoothDamp(target.position, new Vector3(transform.position.x, transform.position.y, -10), ref velocity, SmoothTime);
  }





  void Running() {



    // Running needs more than three parts; otherwise speed and follow time are forced back to
    // walking every step.
    if (bodyParts.Count > 3)
    {
      if (CrossPlatformInputManager.GetButtonDown("Q"))
      {          
				speed = speedWhileRunning;
        running = true;
        bodyPartOverTimeFollow = TailFollowTimeRunning;
      }

      if (CrossPlatformInputManager.GetButtonUp("Q"))
      {
        speed = speedWhileWalking;
        running = false;
        bodyPartOverTimeFollow = TailFollowTimeWalking;
      }

    }

    else

    {
      speed = speedWhileWalking;
      running = false;
      bodyPartOverTimeFollow = TailFollowTimeWalking;

    }

    if (running)
    {

      if (photonView.isMine == true)
      {
        // Starts one LooseParts per fixed step while running; see LooseParts for how many actually
        // fire.
        StartCoroutine("LooseParts");
      }
    }

    else
    {
      bodyPartOverTimeFollow = TailFollowTimeWalking;
    }


  }



  void MakeSnakeGlow(bool IsRunning)
  {

    foreach (Transform item in bodyParts)
    {
      // Each part needs a child named Glow.
      item.FindChild("Glow").gameObject.SetActive(IsRunning);
    }
    
  }


  /// <summary>
  /// Waits one second, then sheds a part on all clients. Stopping by name cancels every other
  /// LooseParts still waiting, so about one part is lost per second of running.
  /// </summary>
  IEnumerator LooseParts()
  {

    
    yield return new WaitForSeconds(1);

    if (photonView.isMine == true)
    {
        photonView.RPC("LoosePartsOnline",PhotonTargets.AllBuffered);

    }
    StopCoroutine("LooseParts");


  }


  [PunRPC]
  void LoosePartsOnline()
  {

    // Drops food at the last part's spot and removes that part, turning length back into food;
    // FoodCounter falls but currentFood does not, so regrowth waits for the next unused threshold.
    int lastIndex = bodyParts.Count - 1;
    Transform trans = bodyParts[lastIndex];


    Instantiate(FoodPrefab[UnityEngine.Random.Range(0, 4)], trans.position, Quaternion.identity);




    bodyParts.RemoveAt(lastIndex);
    Destroy(trans.gameObject);
    FoodCounter--;
  }
}
