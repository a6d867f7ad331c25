/*
 * Keeps an ordered list of player names and mirrors it onto the txtName labels by index, so label
 * i shows player i. Snakes call it through SendMessage; a score arrives in two steps,
 * updateOnlyScore then UpdateScore.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;




public class WorldTextManager : MonoBehaviour {

  public Text[] txtName;
  int score;


  public List<string> strPlayers = new List<string>();

  void Start () {


  }

  // Update is called once per frame
  void Update () {

  }






  void RemoveItem(string name)
  {

    if (strPlayers.Contains(name))
    {
      strPlayers.Remove(name);
      // After removal Count equals the old last index, so this hides the label that is no longer
      // used.
      txtName[strPlayers.Count].enabled = false;
    }


    for (int i = 0; i < strPlayers.Count; i++)
    {
      txtName[i].enabled = true;
      txtName[i].text = strPlayers[i];
    }
    Debug.Log("new player " + name + " added removed");
  }


  void AddNewItem(string name) {
    if (!strPlayers.Contains(name))
    {
      strPlayers.Add(name);

      Debug.Log("new player " + name + " added successfully");

    }

    for (int i = 0; i <= strPlayers.Count - 1; i++)
    {
      txtName[i].enabled = true;
      txtName[i].text = strPlayers[i];
    }
  }


  void updateOnlyScore(int sc)
  {
    score = sc;
    Debug.Log("score is " + sc);
  }
  

  void UpdateScore(string name ) {
    for (int i = 0; i <= strPlayers.Count - 1; i++)
    {

      if (strPlayers[i] == name )
      {
        txtName[i].text = name + " " + score;
      }
    }
  }






}
