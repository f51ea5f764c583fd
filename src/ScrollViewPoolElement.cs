using UnityEngine;
using System;

public class ScrollViewPoolElement : MonoBehaviour {
  public event Action<ScrollViewPoolElement> EElementNeedsReset;

  RectTransform rtrans;
  ItemIcon icon;
    Vector2 startingPosition;
  // The position is captured on waking: the screen resets its elements as it opens, before any Start.
  void Awake () {
    rtrans = GetComponent<RectTransform>();
    startingPosition = rtrans.anchoredPosition;
  }
	void Start () {
    icon = GetComponent<ItemIcon>();
    icon.InitWithData(CaseOpeningViewController.Instance.GetRandomItem());
	}
  
  //wee have 11 elements, able to loop through them... When the the firstest element exit the scrollview make it with the last element position
  public void SetRandData(ItemData id){
    icon.InitWithData(id);
  }

  /// <summary>
  /// Returns the element to the position captured in Awake, not to a wrapped position.
  /// </summary>
  public void Reset(){
    Debug.Log("@INSIDE RESET scroll pool element position BEFORE: " + rtrans.anchoredPosition.ToString());
    rtrans.anchoredPosition = startingPosition;
    Debug.Log("@INSIDE RESET scroll pool element position AFTER: " + rtrans.anchoredPosition.ToString());
  }
  public void Update () {
    // Moves left each frame at the controller's scrollSpeed per second.
    transform.Translate(new Vector3(-CaseOpeningViewController.Instance.scrollSpeed * Time.deltaTime,0,0));

    //when rt position is out of view
    if(rtrans.anchoredPosition.x <= -230){

      // Past -230 the element jumps 1050 to the right and gets a new random item, so a fixed pool
      // loops endlessly.
      rtrans.anchoredPosition = rtrans.anchoredPosition + new Vector2(1050,0);
      icon.InitWithData(CaseOpeningViewController.Instance.GetRandomItem());

    }
  }
}
