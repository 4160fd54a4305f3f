/*
 * Turns each new touch, or a left click when there are no touches, into a ray from the main camera
 * and acts on the first object it hits within 100 units, going by its tag. Slimes add their points
 * and show a floating gain. Creepers cost 5 seconds on the Timer and show the loss. Power-up boats
 * change the time scale for five seconds and are destroyed.
 */
using UnityEngine;

public class TapControl : MonoBehaviour
{
	public GameControl gameControl;
	public GameObject objScoreAdded;
	public GameObject objTimeLost;
	protected GameObject touchedObject;
	private RaycastHit hit;
	public Score score;
	public Timer timer;
	
	private void RayInDirection(Ray ray)
	{
		if(Physics.Raycast(ray, out hit , 100f)) {
	        touchedObject = hit.transform.gameObject;
			
			switch(touchedObject.tag) {
			case "Slime":
				Mob mob = touchedObject.GetComponent<Mob>();
				score.AddScore(mob.points);
				GameObject objNum = Instantiate(objScoreAdded,touchedObject.transform.position,objScoreAdded.transform.rotation) as GameObject;
				StatusEffect status = objNum.GetComponent<StatusEffect>();
				status.SetText("+"+mob.points);
				mob.Kill();
				break;
			case "Creeper":
				Mob mob2 = touchedObject.GetComponent<Mob>();
				mob2.Kill();
				timer.RemoveTime(5f);
				GameObject objNum2 = Instantiate(objTimeLost,touchedObject.transform.position,objTimeLost.transform.rotation) as GameObject;
				StatusEffect status2 = objNum2.GetComponent<StatusEffect>();
				status2.SetText("      -5\n");
				break;
			case "pwrSlow":
				// Scale 0.5 halves game speed and with it the countdown; Timer.SetTimeScale
				// measures the 5 seconds.
				timer.SetTimeScale(0.5f,5.0f);
				GameObject.Destroy(touchedObject);
				break;
			case "pwrSpeed":
				timer.SetTimeScale(2f,5f);
				GameObject.Destroy(touchedObject);
				break;
			default:
				break;
			}
	    }
	}
	
	protected virtual void Update()
	{
		// single touch (only interested in start)
		if(Input.touchCount > 0) {
	        // Every touch that begins this frame casts its own ray, so several taps in one frame
	        // can hit several mobs.
	        for(int i=0; i<Input.touchCount; ++i) {
	            if(Input.GetTouch(i).phase == TouchPhase.Began) {
					RayInDirection(Camera.main.ScreenPointToRay(Input.GetTouch(i).position));
	            }
	        }
	    } else if(Input.GetMouseButtonDown(0)) {
			RayInDirection(Camera.main.ScreenPointToRay(Input.mousePosition));
		}
	}
}
