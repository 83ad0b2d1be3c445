/*
 * Drives one ground enemy that wanders toward random goal points around the player, burns
 * structures in front of it, and fires a damaging laser line at the player or the generator once
 * close enough. Start places it on the terrain, picks the first target and goal, and sets up a
 * two-point LineRenderer that Update later shows or hides. Update is a state machine over state
 * and target: SQUIRMING moves the enemy and switches to SHOOTING_LASER by range, and
 * SHOOTING_LASER aims and deals damage each frame. DESTROYED is entered only through ApplyDamage
 * and has no branch in Update. Goal, line and the teleport timer are shared between the methods,
 * so Start must run before Update.
 */
using UnityEngine;

public class WalrusEnemyController : MonoBehaviour
{
    /// <summary>
    /// Damage sent through ApplyDamage on every frame the laser hits, so the total depends on frame
    /// rate: at 60 frames per second a target loses 0.6 per second. The same constant also scales
    /// the turning Slerp while squirming.
    /// </summary>
    private const float laserDamage = 0.01f;
    /// <summary>
    /// Seconds between teleports; teleportTimer is set to Time.time plus this value at start and
    /// after each jump.
    /// </summary>
    private const float disappearRate = 3f;
    /// <summary>
    /// World point the enemy walks toward while squirming; it is replaced with a fresh random point
    /// once the enemy is within 5 units of it on x and z.
    /// </summary>
    private Vector3 goal;
    private LineRenderer line;
    private float teleportTimer;
	
    /// <summary>
    /// Yellow marker placed on goal in DebugMode; it is recreated whenever the goal changes and
    /// destroyed when the enemy is.
    /// </summary>
    public GameObject Sphere;
    /// <summary>
    /// If left at 0 in the inspector it becomes 100 in Start; ApplyDamage subtracts from it.
    /// </summary>
    public float Health;

    /// <summary>
    /// Smoke prefabs spawned at both the old and the new position of each teleport and destroyed
    /// one second later.
    /// </summary>
    public GameObject HortizontalSmoke;
    public GameObject VerticalSmoke;
	
    public bool DebugMode;		

    /// <summary>
    /// WalrusEnemySpawnerController reads this and removes and destroys the enemies it tracks once
    /// the value is DESTROYED.
    /// </summary>
    public State state;
    public enum State{
        SQUIRMING,
        SHOOTING_LASER,
        DESTROYED
    };
	
    public Target target;
    public enum Target {
        PLAYER,
        GENERATOR
    };

    public void Start(){		
        target = Target.PLAYER;
        state = State.SQUIRMING;
        teleportTimer = Time.time + disappearRate;
        line =GetComponent<LineRenderer>();
        // Two vertices: index 0 is the muzzle point ahead of and above the body, and index 1 is
        // one unit above the target's origin.
        line.SetVertexCount(2);
        line.SetWidth(0.5f,0.5f);
        line.enabled = false;
		
        // Lifts the enemy to the terrain height at its x,z plus 2. This needs a GameObject named
        // Terrain carrying a TerrainGenerator component.
        GameObject terrain = GameObject.Find("Terrain");
        TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
        float height = script.getHeight(transform.position.x, transform.position.z);
        transform.position = new Vector3(transform.position.x,height + 2,transform.position.z);
        if(target ==  Target.PLAYER){
            GameObject player = GameObject.Find("Player");
            if(player != null){
                // The goal lies at a random radius of 20 to 50 around the player. For example,
                // distance 30 and angle π/2 give x = player x + 30 and z = player z, since sin is
                // 1 and cos is 0 there.
                float distance = Random.Range(20.0f, 50.0f);
                float angle = Random.Range(0f, Mathf.PI * 2);
                float x = player.transform.position.x + distance * Mathf.Sin(angle);
                float z = player.transform.position.z + distance * Mathf.Cos(angle);
                float height2 = script.getHeight(x,z);
                goal =  new Vector3(x,height2+1,z);

                if(DebugMode){
                    Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    Sphere.transform.position = goal;
                    Sphere.renderer.material.color = Color.yellow;		
                }
            
            }else{
                // With no player in the scene the enemy falls back to the generator, which the
                // next block handles.
                target = Target.GENERATOR;
            }
        }
        // The goal here is the generator's own position, not a terrain sample.
        if(target == Target.GENERATOR){
            GameObject generator = GameObject.Find("Generator(Clone)");
            goal = new Vector3(generator.transform.position.x,generator.transform.position.y,generator.transform.position.z);
        }
        if(Health == 0){
            Health = 100.0f;
        }
    }

    public void Update(){	
        if(state == State.SQUIRMING){
            Vector3 fwd = transform.TransformDirection(Vector3.forward);
            RaycastHit hit;
            // The raycast is checked first, so a Structure within 10 units straight ahead is
            // lasered every frame in place of chasing, and the enemy does not move while it stays
            // in front.
            if(Physics.Raycast(transform.position, fwd, out hit, 10f) && hit.transform.tag.Equals("Structure")){							
                line.enabled = true;
                line.SetPosition(0, transform.position + transform.forward*2 + transform.up*5.5f);
                line.SetPosition(1,new Vector3(hit.transform.position.x,hit.transform.position.y + 1,hit.transform.position.z));						
                hit.transform.gameObject.SendMessage("ApplyDamage",laserDamage);
            }else if(target == Target.PLAYER){
                GameObject player = GameObject.Find("Player");			
                if(player != null){
                    // Both axes must be under 20, which makes the range a square rather than a
                    // circle. This only sets the state; the rest of the branch still runs this
                    // frame.
                    if(Mathf.Abs(transform.position.x - player.transform.position.x)<20){
                        if(Mathf.Abs(transform.position.z-player.transform.position.z)<20){
                            state =  State.SHOOTING_LASER;
                        }
                    }
                    // The teleport zone is the wider 25-unit square and is gated by teleportTimer.
                    // The jump lands 10 to 20 units from the player at bare terrain height and
                    // ends the frame.
                    if(Mathf.Abs(transform.position.x - player.transform.position.x)<25){
                        if(Mathf.Abs(transform.position.z-player.transform.position.z)<25){
                            if(Time.time > teleportTimer){
                                GameObject terrain = GameObject.Find("Terrain");
                                TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 

                                //Disappear
                                GameObject smoke = (GameObject) Instantiate(HortizontalSmoke);
                                smoke.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                                Destroy(smoke,1);
                                GameObject smoke2 = (GameObject)Instantiate(VerticalSmoke);
                                smoke2.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                                Destroy(smoke2,1);

                                //Reappear
                                float distance2 = Random.Range(10.0f, 20.0f);
                                float angle2 = Random.Range(0f, Mathf.PI * 2);
                                float x2 = player.transform.position.x + distance2 * Mathf.Sin(angle2);
                                float z2 = player.transform.position.z + distance2 * Mathf.Cos(angle2);
                                float height2 = script.getHeight(x2,z2);                                         
                                transform.position = new Vector3(x2,height2,z2);
                                smoke = (GameObject) Instantiate(HortizontalSmoke);
                                smoke.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                                Destroy(smoke,1);
                                smoke2 = (GameObject) Instantiate(VerticalSmoke);
                                smoke2.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                                Destroy(smoke2,1);							
                                teleportTimer = Time.time + disappearRate;
                                return;
                            }	
                        }
                    }
                    // The goal counts as reached within 5 units on x and z. A new goal is then
                    // drawn 20 to 50 units from the player's current position, and the frame ends
                    // without moving.
                    if(Mathf.Abs(transform.position.x - goal.x) < 5){
                        if(Mathf.Abs(transform.position.z-goal.z) <5){
                            float distance2 = Random.Range(20.0f, 50.0f);
                            float angle2 = Random.Range(0f, Mathf.PI * 2);
                            float x2 = player.transform.position.x + distance2 * Mathf.Sin(angle2);
                            float z2 = player.transform.position.z + distance2 * Mathf.Cos(angle2);
                            GameObject terrain2 = GameObject.Find("Terrain");
                            TerrainGenerator script2 = (TerrainGenerator) terrain2.GetComponent("TerrainGenerator");
                            float height2 = script2.getHeight(x2,z2);
                            goal =  new Vector3(x2,height2+1,z2);
                            if(DebugMode){
                                Destroy(Sphere);
                                Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                                Sphere.transform.position = goal;
                                Sphere.renderer.material.color = Color.yellow;
                            }
                            return;
                        }
                    }
                    line.enabled = false;
                    Vector3 direction = goal - transform.position;													
                    // The Slerp factor t is Time.time * 0.01, and Slerp clamps t at 1. Turning
                    // toward the goal is therefore partial early in play, for example t = 0.3 at
                    // 30 seconds, and becomes a full snap from 100 seconds on.
                    transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * laserDamage);
                // Moves 0.05 units forward per frame, then adds a yaw wobble of |sin(4t)| * 4
                // degrees, which is between 0 and 4 each frame.
                transform.Translate(Vector3.forward*0.05f,Space.Self);
                transform.Rotate(Vector3.up*Mathf.Abs(Mathf.Sin (Time.time * 4)) * 4,Space.Self);
                }else{
                    // With the player gone, the enemy heads for the generator on later frames.
                    target = Target.GENERATOR;
                    goal = GameObject.Find("Generator(Clone)").transform.position;
                }				
            }else if(target == Target.GENERATOR){
                GameObject player = GameObject.Find("Player");
                // A player within 20 on both axes takes priority over the generator, and shooting
                // starts at once.
                if(player != null && Mathf.Abs(transform.position.x - player.transform.position.x)<20){
                    if(Mathf.Abs(transform.position.z-player.transform.position.z)<20){
                        target = Target.PLAYER;
                        state =  State.SHOOTING_LASER;
                        return;
                    }
                }
                // The generator is attacked from up to 20 units away on each axis.
                if(Mathf.Abs(transform.position.x - goal.x) < 20){
                    if(Mathf.Abs(transform.position.z-goal.z) <20){
                        state =  State.SHOOTING_LASER;
                        return;
                    }
                }
                line.enabled = false;
                Vector3 direction = goal - transform.position;													
                transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * laserDamage);
                transform.Translate(Vector3.forward*0.05f,Space.Self);
                transform.Rotate(Vector3.up*Mathf.Abs(Mathf.Sin (Time.time * 4)) * 4,Space.Self);			    				
            }
		
        }else if (state == State.SHOOTING_LASER){			
            if(target == Target.PLAYER){
                GameObject player = GameObject.Find("Player");						
                if(player != null){
                    // Here the teleport has no range check and waits only for the timer, so a
                    // shooting walrus jumps every 3 seconds. The jump radius is at most 20, so
                    // each axis offset from the player is at most 20 on that frame, and the >20
                    // test below keeps the enemy shooting.
                    if(Time.time > teleportTimer){
                        GameObject terrain = GameObject.Find("Terrain");
                        TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator");
                        //Disappear
                        GameObject smoke = (GameObject) Instantiate(HortizontalSmoke);
                        smoke.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                        Destroy(smoke,1);
                        GameObject smoke2 = (GameObject)Instantiate(VerticalSmoke);
                        smoke2.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                        Destroy(smoke2,1);

                        //Reappear
                        float distance2 = Random.Range(10.0f, 20.0f);
                        float angle2 = Random.Range(0f, Mathf.PI * 2);
                        float x2 = player.transform.position.x + distance2 * Mathf.Sin(angle2);
                        float z2 = player.transform.position.z + distance2 * Mathf.Cos(angle2);
                        float height2 = script.getHeight(x2,z2);   						
                        transform.position = new Vector3(x2,height2,z2);
                        smoke = (GameObject) Instantiate(HortizontalSmoke);
                        smoke.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                        Destroy(smoke,1);
                        smoke2 = (GameObject) Instantiate(VerticalSmoke);
                        smoke2.transform.position = new Vector3(transform.position.x,transform.position.y+ 1,transform.position.z);
                        Destroy(smoke2,1);
                        teleportTimer = Time.time + disappearRate;
                    }

                    // Shooting stops when either axis exceeds 20, the same square that was used to
                    // start it.
                    if(Mathf.Abs(transform.position.x - player.transform.position.x) >20 || Mathf.Abs(transform.position.z-player.transform.position.z) >20){
                        state = State.SQUIRMING;
                        line.enabled = false;
                    }else{
                        line.enabled = true;
                        Vector3 direction = player.transform.position - transform.position;													
                        // Here t = Time.time * 100 reaches 1 once Time.time passes 0.01 seconds,
                        // so the enemy faces the player straight away.
                        transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);

                        line.SetPosition(0, transform.position + transform.forward*2 + transform.up*5.5f);
                        line.SetPosition(1,new Vector3(player.transform.position.x,player.transform.position.y+1,player.transform.position.z));

                        // Applies laserDamage once per frame for as long as the player stays in
                        // range.
                        player.SendMessage("ApplyDamage",laserDamage);
				
                    }			
                }else{
                    // Without a player the enemy goes back to moving toward the generator rather
                    // than firing at it at once.
                    target = Target.GENERATOR;
                    goal = GameObject.Find("Generator(Clone)").transform.position;
                    state = State.SQUIRMING;
                }							
            }else if(target == Target.GENERATOR){
                // Generator shooting has no range or exit check, so it keeps firing every frame
                // until the state changes.
                line.enabled = true;
                // Needs a GameObject named "Generator(Clone)", an instantiated "Generator", in the scene.
                GameObject generator = GameObject.Find("Generator(Clone)");
                Vector3 direction = generator.transform.position - transform.position;													
                transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);

                line.SetPosition(0, transform.position + transform.forward*2 + transform.up*5.5f);
                line.SetPosition(1,new Vector3(generator.transform.position.x,generator.transform.position.y+1,generator.transform.position.z));

                generator.SendMessage("ApplyDamage",laserDamage);	
            }
        }		
    }
	
    /// <summary>
    /// Only flags the enemy as DESTROYED. Health may go below zero, and later calls just set the
    /// same state again.
    /// </summary>
    public void ApplyDamage(float damage){
        Health -= damage;
        if(Health <= 0){
            state = State.DESTROYED;
            if(DebugMode)
                Destroy(Sphere);
        }
    }	
}
