/*
 * Drives a hovering enemy that swims toward goal points near the player or toward the generator.
 * Once in range it charges for three seconds with a particle effect, then fires a damaging laser
 * line. Start stops the particles and the child "whale" animation, chooses the target and first
 * goal, and lifts the body 4 units above the terrain. Update first checks for a structure straight
 * ahead, then runs the SWIMMING, CHARGING_LASER and SHOOTING_LASER states for the current target,
 * sharing goal, line and chargingLaserTimer across frames. On most frames it ends by playing the
 * swim animation.
 */
using UnityEngine;

public class WhaleEnemyController : MonoBehaviour
{
    /// <summary>
    /// Damage per frame of laser contact; it is also the Slerp factor for turns while swimming.
    /// </summary>
    private const float laserDamage = 0.01f;
    /// <summary>
    /// Half-width of the square range: x and z offsets both under 30 start the charge.
    /// </summary>
    private const float LASER_DISTANCE = 30f;
    private Vector3 goal;
    /// <summary>
    /// Time.time when charging began. The value 0 means no charge is running, and leaving range
    /// resets it to 0.
    /// </summary>
    private float chargingLaserTimer;
    private LineRenderer line;
    private GameObject targetPosition;
	
    public GameObject Sphere;
    public float Health;
    public ParticleSystem chargingParticleSystem;

    public bool DebugMode;
	
    public State state;
    public enum State {
        SWIMMING,
        CHARGING_LASER,
        SHOOTING_LASER,
        DESTROYED
    };
	
    public Target target;
    public enum Target {
        PLAYER,
        GENERATOR
    };

    public void Start(){
        //Deactivate charging particle system
        chargingParticleSystem.Stop(true);
        transform.Find("whale").animation.wrapMode = WrapMode.Loop;
        transform.Find("whale").animation.Stop();

        state = State.SWIMMING;
        int targetIndex = Random.Range(0,2);
        if(targetIndex == 0){
            target = Target.PLAYER;
        }else{
            target = Target.GENERATOR;
        }
        target = Target.PLAYER;
        GameObject terrain = GameObject.Find("Terrain");
        TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
        if(target ==  Target.PLAYER){
            GameObject player = GameObject.Find ("Player");
            if(player != null){
                // The first goal lies 20 to 50 units from the player on a random bearing, 2 units
                // above the terrain at that point.
                float distance = Random.Range(20.0f, 50.0f);
                float angle = Random.Range(0f, Mathf.PI * 2);
                float x = player.transform.position.x + distance * Mathf.Sin(angle);
                float z = player.transform.position.z + distance * Mathf.Cos(angle);
                float height = script.getHeight(x,z);
                goal =  new Vector3(x,height + 2,z);

                if(DebugMode){
                    Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    Sphere.transform.position = goal;
                    Sphere.renderer.material.color = Color.yellow;			
                }
            }else{
                target = Target.GENERATOR;
            }
        }else if(target == Target.GENERATOR){
            // The generator goal is at the generator's x,z, at terrain height plus 1.
            GameObject generator = GameObject.Find("Generator(Clone)");
            float height = script.getHeight(generator.transform.position.x,generator.transform.position.z);
            goal = new Vector3(generator.transform.position.x,height+1,generator.transform.position.z);
        }
		
        // Hover height is terrain plus 4; Update reapplies it every frame while the whale chases
        // the player.
        float height2 = script.getHeight(transform.position.x,transform.position.z);
        transform.position = new Vector3(transform.position.x,height2 +4,transform.position.z);
        if(Health == 0){
            Health = 100.0f;
        }
        line =GetComponent<LineRenderer>();
        line.SetVertexCount(2);
        line.SetWidth(0.5f,0.5f);
        line.enabled = false;
    }

    public void Update(){

        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        // A Structure within 20 units straight ahead is lasered and damaged every frame in place
        // of any other behaviour, and state is left unchanged.
        if(Physics.Raycast(transform.position, fwd, out hit, 20f) && hit.transform.tag.Equals("Structure")){							
            line.enabled = true;
            line.SetPosition(0, transform.position + transform.forward*0.1f);
            line.SetPosition(1,new Vector3(hit.transform.position.x,hit.transform.position.y + 1,hit.transform.position.z));						
            hit.transform.gameObject.SendMessage("ApplyDamage",laserDamage);
            chargingParticleSystem.Play(true);
        }else if(target == Target.PLAYER){
            GameObject player = GameObject.Find("Player");			
            if(player != null){

                Vector3 playerPos = player.transform.position;
                GameObject terrain = GameObject.Find("Terrain");
                TerrainGenerator script = (TerrainGenerator) terrain.GetComponent("TerrainGenerator"); 
                // Keeps the whale 4 units above the ground under its current x,z, so it follows
                // the terrain as it moves.
                float height = script.getHeight(transform.position.x,transform.position.z);
                transform.position = new Vector3(transform.position.x,height + 4,transform.position.z);	
                if(state == State.SWIMMING){
                    // Entering range starts the 3-second charge. The timer is set only when it is
                    // 0, so a charge that is already running is not restarted.
                    if(Mathf.Abs(transform.position.x - playerPos.x)< LASER_DISTANCE && Mathf.Abs(transform.position.z-playerPos.z)<LASER_DISTANCE){
                        state =  State.CHARGING_LASER;
                        if(chargingLaserTimer ==0){
                            chargingLaserTimer = Time.time;
                            chargingParticleSystem.Play(true);
                        }
                    }else if(Mathf.Abs(transform.position.x - goal.x) < 5 && Mathf.Abs(transform.position.z-goal.z) <5){
                        float distance = Random.Range(20.0f, 50.0f);
                        float angle = Random.Range(0f, Mathf.PI * 2);
                        float x = player.transform.position.x + distance * Mathf.Sin(angle);
                        float z = player.transform.position.z + distance * Mathf.Cos(angle);
                        float height3 = script.getHeight(x,z);
                        goal =  new Vector3(x,height3 + 2,z);
                        if(DebugMode){
                            Destroy(Sphere);
                            Sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                            Sphere.transform.position = goal;
                            Sphere.renderer.material.color = Color.yellow;
                        }
                    }else{
                        line.enabled = false;
                        Vector3 direction = goal - transform.position;													
                        // Turns with t = Time.time * 0.01, which Slerp clamps at 1 from 100
                        // seconds on, then moves 0.1 units forward per frame.
                        transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * laserDamage);
                        transform.Translate(Vector3.forward*0.1f,Space.Self);
                        chargingParticleSystem.Stop(true);
                    }

                }else if(state == State.CHARGING_LASER){
                    // Either axis beyond 30 cancels the charge and clears the timer, so the next
                    // approach charges for a full 3 seconds again.
                    if(Mathf.Abs(transform.position.x - playerPos.x) >LASER_DISTANCE || Mathf.Abs(transform.position.z-playerPos.z) >LASER_DISTANCE){
                        chargingLaserTimer = 0;
                        state = State.SWIMMING;
                    }else{
                        // For example, if charging started at 12.0 s, shooting begins on the first
                        // frame after 15.0 s.
                        if(Time.time - chargingLaserTimer > 3.0f){
                            state = State.SHOOTING_LASER;
                        }	
                        Vector3 direction = playerPos - transform.position;													
                        // With t = Time.time * 100 the rotation reaches the full look rotation
                        // after 0.01 seconds of game time, so the whale faces the player each
                        // frame.
                        transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);
                        chargingParticleSystem.Play(true);
                    }
                }else if(state == State.SHOOTING_LASER){				
                    if(Mathf.Abs(transform.position.x - playerPos.x) >LASER_DISTANCE || Mathf.Abs(transform.position.z-playerPos.z) >LASER_DISTANCE){
                        line.enabled = false;
                        state = State.SWIMMING;
                        chargingLaserTimer = 0;
                    }else{
                        line.enabled = true;
                        Vector3 direction = playerPos - transform.position;													
                        transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);
                        line.SetPosition(0, transform.position + transform.forward*0.1f);
                        line.SetPosition(1,new Vector3(player.transform.position.x,player.transform.position.y+0.1f,player.transform.position.z));
                        // Deals laserDamage once per frame while the player is in range.
                        player.SendMessage("ApplyDamage",laserDamage);
                    }
                }
            }else{
                // With no player, the whale switches to the generator, and this frame ends with no
                // other action.
                target = Target.GENERATOR;
            }
        }else if(target == Target.GENERATOR){					
            GameObject generator = GameObject.Find("Generator(Clone)");
            // With no generator, the whale goes back to the player and returns before the
            // animation call.
            if(generator == null){
                target = Target.PLAYER;
                line.enabled = false;
                return;
            }
            Vector3 generatorPos = generator.transform.position;
            if(state == State.SWIMMING){
                // Unlike the player branch, this branch does not re-ground the whale's height or
                // start the particles; they start on the first CHARGING_LASER frame.
                if(Mathf.Abs(transform.position.x - generatorPos.x)< LASER_DISTANCE && Mathf.Abs(transform.position.z-generatorPos.z)<LASER_DISTANCE){
                    state =  State.CHARGING_LASER;
                    if(chargingLaserTimer ==0){
                        chargingLaserTimer = Time.time;
                    }
                }else{
                    line.enabled = false;
                    Vector3 direction = generatorPos - transform.position;													
                    transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * laserDamage);
                    transform.Translate(Vector3.forward*0.1f,Space.Self);
                    chargingParticleSystem.Stop(true);
                }
				
            }else if(state == State.CHARGING_LASER){
                // Here charging stops only when x and z are both beyond 30, so being far on one
                // axis alone keeps the charge going.
                if(Mathf.Abs(transform.position.x - generatorPos.x) >LASER_DISTANCE && Mathf.Abs(transform.position.z-generatorPos.z) >LASER_DISTANCE){
                    state = State.SWIMMING;
                    chargingLaserTimer = 0;
                }else{
                    chargingParticleSystem.Play(true);
                    if(Time.time - chargingLaserTimer > 3){
                        state =  State.SHOOTING_LASER;
                    }	
                    Vector3 direction = generatorPos - transform.position;													
                    transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);
                }
            }else if(state == State.SHOOTING_LASER){
                // As with charging, shooting at the generator stops only when both axes are beyond
                // 30.
                if(Mathf.Abs(transform.position.x - generatorPos.x) >LASER_DISTANCE && Mathf.Abs(transform.position.z-generatorPos.z) >LASER_DISTANCE){
                    line.enabled = false;
                    state = State.SWIMMING;
                    chargingLaserTimer = 0;
                }else{
                    line.enabled = true;
                    Vector3 direction = generatorPos - transform.position;													
                    transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction.normalized), Time.time * 100);

                    line.SetPosition(0, transform.position + transform.forward*0.1f);
                    line.SetPosition(1,new Vector3(generator.transform.position.x,generator.transform.position.y+0.1f,generator.transform.position.z));
                    generator.SendMessage("ApplyDamage",laserDamage);
                    if(generator == null){
                        target = Target.PLAYER;
                        line.enabled = false;
                        state = State.SWIMMING;
                    }
                }
            }
        }
        // Runs on every frame that reaches this point, whatever the state.
        transform.Find("whale").animation.CrossFade("fastswim");
    }

    public void OnTriggerEnter(Collider collider){
        if(collider.tag =="Bullet"){
        }
    }
	
    /// <summary>
    /// Only marks the whale DESTROYED and, in DebugMode, removes the debug sphere. No state branch
    /// in Update acts in that state, though the structure raycast and target checks still run.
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
