/*
 * Drives a two-position slider switch: the knob follows the pointer while dragged, snaps to the
 * nearer end point on release, and tweens there with DOTween before firing that end's event.
 * currentState is 0 at startPos and 1 at endPos, and it changes only when the tween completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine.Events;
public class ORUISwitch : MonoBehaviour {
	
	public RectTransform switchBtn;
	public float tweenSpeed = .2f;
	public Vector2 startPos;
	public Vector2 endPos;
	public int currentState = 0;
	public UnityEvent TriggeredStartState;
	public UnityEvent TriggeredEndState;
	/// <summary>
	/// Places the knob without animation and fires the matching event once; _rt must be set here
	/// before any OnDrag can run.
	/// </summary>
	void Start () {
		_rt = transform.GetComponent<RectTransform>();
		if(currentState == 0){
			switchBtn.anchoredPosition = startPos;
			TriggeredStartState.Invoke();

		} else{
			switchBtn.anchoredPosition = endPos;
			TriggeredEndState.Invoke();
		}

	}

	public void OnPointerUp (BaseEventData eventData) {
		Debug.Log("OnPointerUp selected object pos: " + eventData.selectedObject.transform.GetComponent<RectTransform>().anchoredPosition.ToString());
		RectTransform movedSwitch = eventData.selectedObject.transform.GetComponent<RectTransform>();
		Vector2 pos = movedSwitch.anchoredPosition;
		// Compares the released object's position with both end points; a tie goes to the end
		// state.
		float distFromStart = Vector2.Distance(pos,startPos);
		float distFromEnd = Vector2.Distance(pos,endPos);
		if(distFromStart < distFromEnd){
			SetSwitchState(0);
		} else{
			SetSwitchState(1);
		}
	
	}
	RectTransform _rt;
	public void OnDrag(BaseEventData eventData){
		Vector2 localPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle( _rt, Input.mousePosition, Camera.main, out localPos );
		// Keeps the knob on the segment between the end points on each axis; with equal y values
		// the knob moves only in x.
		localPos.x = Mathf.Clamp(localPos.x,startPos.x,endPos.x);
		localPos.y = Mathf.Clamp(localPos.y,startPos.y,endPos.y);
		Debug.Log("localpos: " + localPos);
		switchBtn.anchoredPosition = localPos;
	}

	public void SetSwitchState(int state){
	    if(state == 0){
	      switchBtn.DOAnchorPos(startPos,tweenSpeed).OnComplete(()=>{
	          if(TriggeredStartState != null){
	            TriggeredStartState.Invoke();
	          }
	          Debug.Log("Triggered State 01");
	          currentState = 0;
	        });
	    } else {
	      switchBtn.DOAnchorPos(endPos,tweenSpeed).OnComplete(()=>{
	          if(TriggeredEndState != null){
	            TriggeredEndState.Invoke();
	          }
	          Debug.Log("Triggered State 02");
	          currentState = 1;
	        });
	    }
	}

}
