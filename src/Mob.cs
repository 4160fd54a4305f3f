/*
 * Handles one spawned slime or creeper, told apart by type, until it is removed. Kill frees the
 * mob's hole in the Spawner, then plays a random sound and an explosion. Slimes vanish at once,
 * while an ordinary creeper flashes colorHit and Update destroys it shortly after, sinking and
 * halting its boat if it rode one. Touching a Destroyer frees the hole and removes the mob with no
 * effects.
 */
using UnityEngine;

public class Mob : MonoBehaviour
{
	public bool inBoat;
	public Spawner spawner;
	public int holeNumber;
	public int points;
	public int type; // 0=slime, 1=creeper
	public GameObject explosion;
	public AudioClip[] sounds;
	public Color colorHit;
	public Renderer[] colorMaterials;
	
	float destroyAfterDelay;
	int skin;
	
	// Use this for initialization
	void Start ()
	{
		// -1 means no delayed destruction is pending; Kill replaces it with a real time.
		destroyAfterDelay = -1f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(destroyAfterDelay != -1f && Time.time > destroyAfterDelay) {
			if(inBoat == true) {
				// Requires the object two parents up to have an Animator, and that object's own
				// parent to have a MobBoat.
				Transform boat = transform.parent.parent;
				Animator boatAnimator = boat.gameObject.GetComponent<Animator>();
				boatAnimator.Play("BoatSink");
				boat.parent.GetComponent<MobBoat>().StopMoving();
			}
			GameObject.Destroy(gameObject);
		}
	}
	
	public void SetHole(int i)
	{
		holeNumber = i;	
	}
	
	public void SetSkin(int i)
	{
		skin = i;
		// Skin 1337 always uses the third creeper materials, whatever type is; other skins change
		// materials only for creepers, indexed by i.
		if(skin == 1337) {
			colorMaterials[0].material = spawner.creeperTop[2];
			colorMaterials[1].material = spawner.creeperBody[2];
		} else if(type == 1) {
			colorMaterials[0].material = spawner.creeperTop[i];
			colorMaterials[1].material = spawner.creeperBody[i];
		}
	}
	
	public void SetSpawner(Spawner s)
	{
		spawner = s;
	}
	
	public void KillSlime()
	{
		int snd = Random.Range(0,sounds.Length);
		AudioSource.PlayClipAtPoint(sounds[snd],transform.position,2f);
		
		Instantiate(explosion,transform.position,transform.rotation);
		GameObject.Destroy(gameObject);
	}
	
	public void KillCreeper()
	{
		int snd = Random.Range(0,sounds.Length);
		AudioSource.PlayClipAtPoint(sounds[snd],transform.position,2f);
		
		Instantiate(explosion,transform.position+new Vector3(0f,1f,0f),explosion.transform.rotation);
		GameObject.Destroy(gameObject);
	}
	
	public void Kill()
	{
		// Freeing the hole first also drops this mob from the spawner's list, so the KillAll below
		// never reaches it and KillCreeper handles it alone.
		if(spawner != null) {
			spawner.MakeHoleActive(holeNumber,gameObject);
		}
		int snd = Random.Range(0,sounds.Length);
		if(type == 0) {
			KillSlime();
		} else if(type == 1) {
			// A skin-1337 creeper clears every tracked mob, then dies as they do, instead of playing its
			// own hit effects.
			if(skin == 1337) {
				spawner.KillAll();
				KillCreeper();
			} else {
				AudioSource.PlayClipAtPoint(sounds[snd],transform.position,2f);
				
				Instantiate(explosion,transform.position+new Vector3(0f,1f,0f),explosion.transform.rotation);
				
				Camera.main.animation.Play();
				colorMaterials[0].material.color = colorHit;
				colorMaterials[1].material.color = colorHit;
				// The 0.1 second wait keeps the hit colour visible before Update destroys the mob.
				destroyAfterDelay = Time.time + 0.1f;
			}
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "Destroyer") {
			spawner.MakeHoleActive(holeNumber,gameObject);
			GameObject.Destroy(gameObject);	
		}
	}

	void OnTriggerEnter(Collider other)
	{
	    if(other.gameObject.tag == "Destroyer") {
			spawner.MakeHoleActive(holeNumber,gameObject);
			GameObject.Destroy(gameObject);	
		}
	}
}
