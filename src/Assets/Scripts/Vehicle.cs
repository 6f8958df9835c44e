/*
 * Drives a player vehicle in 2D. Input handlers set a timed motor acceleration, a gear and
 * animations; each physics step, FixedUpdate combines motor speed, external velocity (gravity,
 * slopes, jumps, wind) and moving-platform velocity into one move, which PlatformCtrl clips
 * against collisions. The vehicle type selects a tuning profile in the Motor struct, a collider
 * shape and Spine animation names built from the type's name. SetVehicType always resets tuning to
 * defaults before applying a type's overrides. Freezing blocks input and idle detection, while
 * follow mode replaces physics entirely by tweening onto a target object.
 */
using System.Timers;
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Linq;

public class Vehicle : MonoBehaviour
{
    /// <summary>
    /// Tuning values for one vehicle type: SetDefault fills the shared baseline, and SetVehicType
    /// overrides a subset per type.
    /// </summary>
    public struct Motor
    {
        public float accelMax;
        public float speedMaxMotor;
        public float overAllSpeedMax;
        public float animBlockDur;
        /// <summary>
        /// Three factors indexed by gearId 0..2. They scale the motor speed cap in CalcVel and also
        /// serve as the acceleration duration in seconds in OnUserInput_Hori.
        /// </summary>
        public float[] gearFacts;
        public float mass;
        public float jumpVelX;
        public float jumpVelY;
        public float slopeAngleMax;
        /// <summary>
        /// Multiplier applied to velocities once per physics step, so 0.99 keeps 99% of the speed
        /// each step.
        /// </summary>
        public float groundFriction;
        public float gravity;
        public float inAirFriction;
        public bool doSideColls;
        public bool doRotateToSlope;
        public bool allowSlopeAccel;
        public bool allowJump;
        public bool allowBalloon;

        /// <summary>
        /// Allocates a fresh gearFacts array on each call, so a type's override never changes an
        /// array another profile holds.
        /// </summary>
        public void SetDefault()
        {
            //acceleration
            accelMax = 120f;
            speedMaxMotor = 7f;
            overAllSpeedMax = 16f;
            animBlockDur = 0.35f;
            gearFacts = new float[]    { 0.2f, 0.6f, 1f };

            //velocity
            mass = 1f;
            jumpVelX = 10f;
            jumpVelY = 19f;
            slopeAngleMax = 80f;
            groundFriction = 0.99f;
            // Negative values pull downward. It is added per second to external velocity while
            // airborne and also drives slope acceleration.
            gravity = -36f;

            //in-air
            inAirFriction = 0.98f;

            //flags
            doSideColls = true;
            doRotateToSlope = true;
            allowSlopeAccel = true;
            allowJump = true;
            allowBalloon = false;
        }
    }

    /// <summary>
    /// Tuning for the current type; it only holds defaults until SetVehicType is called.
    /// </summary>
    [HideInInspector]
    public Motor motor;
    public VehicType vehicType;

    [Space(10)]
    public SoundId roller_L;
    public SoundId roller_R;
    public SoundId roller_up;
    public SoundId roller_hit;

    [Space(10)]
    public SoundId ballon_L;
    public SoundId ballon_R;
    public SoundId ballon_open;
    public SoundId ballon_close;

    [Space(10)]
    public SoundId cleaner_up;
    public SoundId cleaner_down;

    [Space(10)]
    public SoundId boat_L;
    public SoundId boat_R;

    [Space(10)]
    public SoundId bagger_up;
    public SoundId bagger_down;

    /// <summary>
    /// Displacement actually applied this step, after PlatformCtrl's collision clipping.
    /// </summary>
    Vector2 moveAmount;

    [HideInInspector]
    public PlatformCtrl controller;
    /// <summary>
    /// Read only when switching to Walk, where it becomes the x scale of the vehicle transform.
    /// </summary>
    private float moveDirX = 1f;
    /// <summary>
    /// Facing direction, +1 or -1. It is compared with curInputDir to choose forwards or backwards
    /// animations and sounds.
    /// </summary>
    private float displayDir = 1f;
    [HideInInspector]
    public bool isFrozen;

    private bool isIdle;
    /// <summary>
    /// Zero means no slow period is being timed; otherwise it holds the time that period started.
    /// </summary>
    private float idleTimestamp;

    /// <summary>
    /// Last horizontal input: -1 or +1, or 0 after idling. A jump from -1 to +1 (difference 2)
    /// counts as reversing.
    /// </summary>
    private float curInputDir;

    private Vector2 windForce = Vector2.zero;

    private CapsuleCollider2D groundColl;
    private CircleCollider2D topColl;
    private CircleCollider2D shitColl;
    bool suckerIsDown;

    /// <summary>
    /// Velocity from gravity, slopes, jumps, boosts and wind. It decays by friction every step.
    /// </summary>
    Vector2 velExtern;
    Vector2 velMotor;
    /// <summary>
    /// Velocity inherited from a moving platform. It is kept and decayed after leaving the
    /// platform, so the vehicle carries momentum off it.
    /// </summary>
    Vector2 velPlatform;
    /// <summary>
    /// Sum of external and motor velocity, capped at overAllSpeedMax. Platform velocity is added
    /// separately when moving.
    /// </summary>
    [HideInInspector]
    public Vector2 velTotal;
    /// <summary>
    /// Motor push in units per second squared. It stays active until accelMotorDuration has passed
    /// since accelMotorStartTime.
    /// </summary>
    [HideInInspector]
    public float accelMotor;
    /// <summary>
    /// Signed speed along the ground, clamped to the current gear's cap.
    /// </summary>
    private float speedMotor;
    private float accelSlope;

    private bool isInWindZone;

    private float accelMotorStartTime;
    private float accelMotorDuration;

    /// <summary>
    /// -1 means stopped, which gives a speed cap of 0. Values 0..2 index gearFacts, and each
    /// horizontal input in the same direction moves up one gear.
    /// </summary>
    private int gearId;

    private float groundFriction_old;

    //map finish state
    bool doFollowAnim;
    /// <summary>
    /// Follow mode: while doFollowAnim is set, FixedUpdate only tweens toward followAnimTarg over
    /// tweenDur seconds.
    /// </summary>
    float followStartTime;
    GameObject followAnimTarg;
    private float tweenDur = 0.35f;
    private Transform startTrans;
    private Vector3 startPos;
    private Quaternion startRot;

    //spine anim
    public SkeletonAnimation spineComponent;
    /// <summary>
    /// Looping movement animation name, built from the type name plus a suffix such as _forwards,
    /// _backwards or _idle.
    /// </summary>
    private string moveAnimStr;
    [HideInInspector]
    public Spine.AnimationState anim;
    /// <summary>
    /// Set while movement animations are rate-limited; StopAnimBlock clears it after
    /// motor.animBlockDur.
    /// </summary>
    bool animBlock;
    /// <summary>
    /// Makes the top collider follow a skeleton bone; SetTopColl retargets it per type.
    /// </summary>
    BoneFollower topCollBoneFollower;

    /// <summary>
    /// TopCollider and ShitCollider are found by name in the scene. ShitCollider starts disabled
    /// and is only enabled while the cleaner's sucker is down.
    /// </summary>
    void Start()
    {
        controller = GetComponent<PlatformCtrl>();
        anim = spineComponent.state;
        motor.SetDefault();

        groundColl = transform.GetComponentInChildren<CapsuleCollider2D>();
        topColl = GameObject.Find("TopCollider").GetComponent<CircleCollider2D>();
        shitColl = GameObject.Find("ShitCollider").GetComponent<CircleCollider2D>();
        topCollBoneFollower = GameObject.Find("TopCollider").GetComponent<BoneFollower>();
        shitColl.enabled = false;
        suckerIsDown = false;
    }


    /// <summary>
    /// Order matters here. Velocities are computed first. Idle detection then reads the fresh
    /// velTotal, and its resets take effect on the next step. The move is applied last.
    /// </summary>
    void FixedUpdate()
    {
        if(doFollowAnim)
        {
            // Follow mode skips all physics and collision checks for this step.
            FollowAnim();
            return;
        }

        CalcVel();

        if (!isFrozen)
        {
            CheckForIdle();
        }

        // PlatformCtrl receives the combined velocity, the y position and the slope limit, and
        // returns the clipped displacement that Translate applies.
        moveAmount = controller.GetLegalMove(velTotal + velPlatform, transform.position.y, motor.slopeAngleMax);
        transform.Translate(moveAmount);

        if (motor.doRotateToSlope)
        {
            RotateToSlope();
        }
        else
        {
            spineComponent.gameObject.transform.localEulerAngles = Vector3.forward;
        }
    }

    /// <summary>
    /// Builds velTotal from motor speed and external velocity, updates platform velocity and
    /// handles wall hits. It uses the collision state left by the previous move.
    /// </summary>
    private void CalcVel()
    {
        // The timed motor push ends once its duration passes. The speed it gained remains and
        // decays by friction.
        if (Time.time - accelMotorStartTime > accelMotorDuration)
        {
            accelMotor = 0f;
        }


        float speedmax = 0;
        // gearId -1 leaves the cap at 0, so the clamp below forces motor speed to zero. For a
        // Roller in gear 1 the cap is 8 * 0.75 = 6.
        if (gearId >= 0) { speedmax = motor.speedMaxMotor * motor.gearFacts[gearId]; }

        float friction = motor.groundFriction;

        if (controller.collInfo.isGrounded)
        {
            //motor speed
            float accelMotorVal = accelMotor * Time.deltaTime;
            speedMotor += accelMotorVal;

            //slope-stuff
            if (motor.allowSlopeAccel)
            {
                // Uphill means the input points opposite slopeDir.
                bool movingUp = curInputDir == (-controller.collInfo.slopeDir);
                if (movingUp)
                {
                    // Climbing steeper than 30 degrees halves the speed cap, keeps at most 92% of
                    // speed per step and shortens the push to 0.5 s.
                    bool stayOnGround = controller.collInfo.groundAng > 30f;

                    if (stayOnGround)
                    {
                        speedmax *= 0.5f;
                        friction = Mathf.Min(motor.groundFriction, 0.92f);
                        accelMotorDuration = 0.5f;
                    }
                }
                else
                {
                    // Downhill or no input: gravity's component along the slope. At 30 degrees
                    // with gravity -36 and mass 1 this is sin 30 * -36 = -18, and the sign is then
                    // flipped by slopeDir.
                    accelSlope = Mathf.Sin(controller.collInfo.groundAng * Mathf.Deg2Rad) * motor.gravity * motor.mass;
                    accelSlope *= controller.collInfo.slopeDir * -1f;
                    // Values under 0.5, which means angles below about 0.8 degrees at default
                    // gravity, are dropped so the vehicle can rest on near-flat ground.
                    if (Mathf.Abs(accelSlope) < 0.5f)
                    {
                        accelSlope = 0;
                    }

                    float accelSlopeVal = accelSlope * Time.deltaTime;
                    if (!isFrozen)
                    {
                        // The slope push goes along the ground angle into external velocity, where
                        // friction decays it.
                        AddExternVelocity(accelSlopeVal, controller.collInfo.groundAng);
                    }
                }
            }
        }
        else
        {
            // In the air the angle is reset, so motor speed below maps to purely horizontal
            // velocity.
            controller.collInfo.groundAng = 0f;
            friction = motor.inAirFriction;
            AddExternVelocity(new Vector2(0f, motor.gravity) * Time.deltaTime);
            if (vehicType == VehicType.Ballon)
            {
                if (!isFrozen)
                {
                    if(isInWindZone)
                    {
                        // In wind the balloon gets the wind force plus an upward term that cancels
                        // this step's gravity from above, so only wind moves it.
                        AddExternVelocity(windForce * Time.deltaTime);
                        AddExternVelocity(new Vector2(0f, -motor.gravity) * Time.deltaTime);
                    }

                    float accel = accelMotor * Time.deltaTime;
                    speedMotor += accel;
                }
            }
        }

        //friction
        velExtern *= friction;
        // Friction scales per step rather than per second, so the decay rate depends on the fixed
        // timestep.
        speedMotor *= friction;

        // The clamp comes after friction, so speed never exceeds the gear cap, and a cap of 0
        // stops the motor.
        speedMotor = Mathf.Clamp(speedMotor, -speedmax, speedmax);
        // Motor speed is laid along the ground angle: at 0 degrees all of it is horizontal.
        float addX = Mathf.Cos(controller.collInfo.groundAng * Mathf.Deg2Rad) * (speedMotor);
        float addY = Mathf.Sin(controller.collInfo.groundAng * Mathf.Deg2Rad) * (speedMotor);
        Vector2 velMotor = new Vector2(addX, addY);

        velTotal = velExtern + velMotor;
        velTotal = Vector2.ClampMagnitude(velTotal, motor.overAllSpeedMax);

        if (controller.collInfo.isOnMovingPlatform)
        {
            // On a moving platform, this velocity is replaced each step by the platform's own.
            velPlatform = controller.collInfo.groundObj.GetComponent<MovingPlatform>().platformVel;
        }
        else{
            // After leaving the platform, the velocity decays with the same friction and snaps to
            // zero below 0.1.
            velPlatform *= friction;
            if(velPlatform.magnitude < 0.1f) {
                velPlatform = Vector2.zero;
            }
        }

        //decelerate on wall-hit
        if (controller.collInfo.isSideColliding)
        {
            // Wall hit: a BlockTrig on the hit object can set the damping and a sound panned half
            // toward the hit side; otherwise damping is 0.5.
            float dampFact = 0.5f;
            BlockTrig trig = controller.collInfo.sideCollObj.GetComponent<BlockTrig>();
            if (trig != null)
            {
                dampFact = trig.dampFact;
                SoundId sid = trig.blockSound;
                float pan = 0.5f * controller.collInfo.sideBlockDir;
                SoundMg.inst.PlayFxSound(sid, 0.7f, pan);
            }

            speedMotor *= dampFact * -1f;
            velExtern.x *= dampFact * -1f;

            // Bounce speed away from the wall is 2 * dampFact opposite sideBlockDir. With dampFact
            // 0.5 and a wall on the right (+1) this gives -1, set on both motor and external x
            // velocity.
            float decelVal = 2f * dampFact;
            decelVal *= controller.collInfo.sideBlockDir * -1f;
            velExtern.x = decelVal;
            speedMotor = decelVal;

            // Ends the current motor push so that held input stops driving into the wall.
            accelMotorDuration = 0f;
        }
    }

    /// <summary>
    /// Adds a speed along an angle in degrees: speed 2 at 90 adds (0, 2).
    /// </summary>
    public void AddExternVelocity(float speed, float ang)
    {
        velExtern.x += Mathf.Cos(ang * Mathf.Deg2Rad) * speed;
        velExtern.y += Mathf.Sin(ang * Mathf.Deg2Rad) * speed;
    }

    public void AddExternVelocity(Vector2 velVect)
    {
        velExtern.x += velVect.x;
        velExtern.y += velVect.y;
    }

    /// <summary>
    /// Eases the Spine visual's z rotation toward the ground slope. On the ground the lerp factor
    /// grows with speed within 0.3..0.7; in the air it is 0.05, so the body slowly levels out.
    /// </summary>
    void RotateToSlope()
    {
        float sign = Mathf.Sign(controller.collInfo.groundNormal.x);

        float newAngle, curAngle, speedHack, targAngle;
        if (controller.collInfo.isGrounded)
        {
            // The sign of the ground normal's x picks the tilt direction.
            targAngle = controller.collInfo.groundAng * -sign;
            speedHack = Mathf.Abs(velTotal.magnitude) / motor.overAllSpeedMax;
            speedHack = Mathf.Clamp(speedHack, 0.3f, 0.7f);
        }
        else
        {
            targAngle = 0;
            speedHack = 0.05f;
        }


        GameObject spineObj = spineComponent.gameObject;

        curAngle = spineObj.transform.localEulerAngles.z;

        // LerpAngle takes the short way around 360, which matters because localEulerAngles returns
        // 0..360.
        newAngle = Mathf.LerpAngle(curAngle, targAngle, speedHack);
        spineObj.transform.localEulerAngles = Vector3.forward * newAngle;    
    }

    /// <summary>
    /// The Up action depends on the type. Roller jumps or opens the balloon, Bagger lifts its arm
    /// and jumps without a jump animation, Cleaner only plays an animation and a sound, and Walk
    /// jumps.
    /// </summary>
    public void OnUserInput_Up()
    {
        if (isFrozen) { return; }
        if (doFollowAnim) { return; }

        switch (vehicType)
        {
            case VehicType.Roller:
                // Trampoline ground blocks the jump. In wind, a small jump starts the balloon.
                if ((controller.collInfo.isGrounded) && (controller.collInfo.groundObj.GetComponent<TrampoTerr>() == false))
                {
                    if(isInWindZone)
                    {
                        Jump(0.2f, 0.2f, "default");
                        SetVehicType(VehicType.Ballon);
                        SoundMg.inst.PlayFxSound(ballon_open, 1f, 0f);
                    }
                    else {
                        Jump(1f, 1f, "default");
                    }
                }
                else if(isInWindZone || GameMg.inst.debug_CanFly)
                {
                    // Opening the balloon in the air keeps 40% of horizontal speed and drops
                    // vertical velocity.
                    SetVehicType(VehicType.Ballon);
                    SoundMg.inst.PlayFxSound(ballon_open, 1f, 0f);
                    velExtern.x = velTotal.x * 0.4f;
                    velExtern.y = 0f;
                    anim.SetEmptyAnimation(1, 0.2f);
                }
            break;

            case VehicType.Bagger:
                if (controller.collInfo.isGrounded || GameMg.inst.debug_CanFly) { 
                    anim.SetAnimation(1, "Bagger_up", false);
                    // The arm overlay on track 1 fades out over 0.5 s once it ends.
                    anim.AddEmptyAnimation(1, 0.5f, 0);

                    SoundMg.inst.PlayFxSound(bagger_up, 1f, 0f);

                    Jump(1f, 1f, "none");
                }
            break;

            case VehicType.Cleaner:
                if (controller.collInfo.isGrounded || GameMg.inst.debug_CanFly) { 
                    anim.SetAnimation(0, "Cleaner_up", false);
                    SoundMg.inst.PlayFxSound(cleaner_up, 1f, 0f);
                }
            break;

            case VehicType.Walk:
                if(controller.collInfo.isGrounded || GameMg.inst.debug_CanFly) {
                    Jump(1f, 1f, "default");
                }
                break;
        }
    }

    /// <summary>
    /// Blocked while frozen, on a trampoline or in follow mode. Cleaner lowers its sucker, Bagger
    /// plays its down animation and then resumes its move loop, and Ballon folds back into a
    /// Roller.
    /// </summary>
    public void OnUserInput_Down()
    {
        if (isFrozen) { return; }
        if (controller.collInfo.isGrounded)
        {
            if (controller.collInfo.groundObj.GetComponent<TrampoTerr>())
            {
                return;
            }
        }
        if (doFollowAnim) { return; }

        switch(vehicType)
        {
            case VehicType.Roller:
            break;

            case VehicType.Cleaner:
            // suckerIsDown blocks retriggering until EndSuckerDown runs.
            if(!suckerIsDown)
            {
                anim.SetAnimation(1, "Cleaner_down", false);
                SoundMg.inst.PlayFxSound(cleaner_down, 1f, 0f);
                shitColl.enabled = true;
                suckerIsDown = true;

                float delay = 1.0f;
                Invoke("EndSuckerDown", delay);

                // StopComplete sets gear -1, which caps motor speed at 0 in the next CalcVel. Only
                // the 0.2 external push lasts, decaying with friction.
                StopComplete();
                velExtern.x = 0.2f;
                speedMotor = 0.2f;
            }
            break;

            case VehicType.Bagger:
                anim.SetAnimation(0, "Bagger_down", false);
                anim.AddAnimation(0, moveAnimStr, true, 0f);
                SoundMg.inst.PlayFxSound(bagger_down, 1f, 0f);
                break;

            case VehicType.Ballon:
                SetVehicType(VehicType.Roller);
                SoundMg.inst.PlayFxSound(ballon_close, 1f, 0f);
                break;
        }
    }

    /// <summary>
    /// Each call in the same direction shifts up one gear and starts a motor push whose duration
    /// equals the new gear's factor. Reversing stops completely instead of accelerating.
    /// </summary>
    public void OnUserInput_Hori(float newInputDir)
    {
        if(isFrozen) { return; }
        if (controller.collInfo.isGrounded)
        {
            if(controller.collInfo.groundObj.GetComponent<TrampoTerr>())
            {
                return;
            }
        }
        // Only the balloon can steer in the air.
        if(!controller.collInfo.isGrounded && vehicType != VehicType.Ballon)
        {
            return;
        }
        
        if (doFollowAnim) { return; }

        // When Walk input differs from facing, the vehicle stops and idles. The return also skips
        // the curInputDir update.
        if(vehicType == VehicType.Walk)
        {
            if (newInputDir != displayDir)
            {
                StopComplete();
                anim.SetAnimation(0, "Walk_idle", true);

                return;
            }
        }

        // Only a switch between opposite unit values counts: |-1 - 1| = 2. Input coming from 0
        // (idle) counts as a same-direction push.
        bool isChangingDir = (Mathf.Abs(curInputDir - newInputDir) == 2f);
        if (isChangingDir)
        {
            StopComplete();
        }

        else{
            // The gear climbs -1, 0, 1, 2 and stays at 2. For a Roller, the third press gives
            // gearFacts[2] = 1 s of acceleration at ±48.
            gearId++;
            gearId = Mathf.Min(gearId, 2);
            float accelDur = motor.gearFacts[gearId];

            StartMotorAccel(newInputDir * motor.accelMax, accelDur);

            // The animation restarts at most once per animBlockDur, while acceleration applies on
            // every call.
            if (!animBlock)
            {
                animBlock = true;
                Invoke("StopAnimBlock", motor.animBlockDur);

                SetMoveAnimation();
            }
        }

        curInputDir = newInputDir;
    }

    /// <summary>
    /// A motor push of acc per second for dur seconds; CalcVel zeroes accelMotor once it expires.
    /// </summary>
    void StartMotorAccel(float acc, float dur)
    {
        accelMotorStartTime = Time.time;
        accelMotor = acc;
        accelMotorDuration = dur;
    }

    /// <summary>
    /// Names combine the vehicType name with a suffix: _backwards when input opposes facing,
    /// otherwise _forwards. Stop names use _stop_R for input -1 and _stop_L otherwise. Types not
    /// listed, such as Bagger, play stop and then move, but only on the ground.
    /// </summary>
    public void SetMoveAnimation()
    {
        moveAnimStr = vehicType.ToString() +
        ((curInputDir == (-1f * displayDir)) ? "_backwards" : "_forwards");

        string stoppingAnimStr = vehicType.ToString() +
        ((curInputDir == -1f) ? "_stop_R" : "_stop_L");

        switch (vehicType)
        {
            case VehicType.Walk:
                if (controller.collInfo.isGrounded)
                {
                    anim.SetAnimation(0, "Walk_run", true);
                }
                break;

            case VehicType.Boat:
            anim.SetAnimation(0, moveAnimStr, false);
            SoundId id = (curInputDir == (-1f * displayDir)) ? boat_L : boat_R;
            SoundMg.inst.PlayFxSound(id, 1f, 0f);
            break;

            case VehicType.Ballon:
            // The balloon's stop overlay on track 1 fades out over 0.5 s, starting 1 s later.
            anim.SetAnimation(1, stoppingAnimStr, false);
            anim.AddEmptyAnimation(1, 0.5f, 1.0f);
            anim.SetAnimation(0, moveAnimStr, false);

            id = (curInputDir == (-1f * displayDir)) ? ballon_L : ballon_R;
            SoundMg.inst.PlayAccelSound(id, 1f);
            break;

            case VehicType.Roller:
            anim.SetAnimation(0, moveAnimStr, false);

            id = (curInputDir == (-1f * displayDir)) ? roller_L : roller_R;
            SoundMg.inst.PlayAccelSound(id, 0.75f);
            break;

            case VehicType.Cleaner:
            anim.SetAnimation(0, moveAnimStr, false);
            break;

            default:
            if (controller.collInfo.isGrounded)
            {
                anim.SetAnimation(0, stoppingAnimStr, false);
                anim.AddAnimation(0, moveAnimStr, false, 0f);
            }
            break;
        }
    }

    /// <summary>
    /// Runs 1 s after the sucker goes down. It fades track 1 and disables the collider so Down can
    /// trigger again.
    /// </summary>
    void EndSuckerDown()
    {
        anim.AddEmptyAnimation(1, 0.3f, 0);
        shitColl.enabled = false;
        suckerIsDown = false;
    }

    /// <summary>
    /// Mirrors the SpinePingu child through the sign of its x scale, at a base scale of 0.4.
    /// </summary>
    public void SetDisplayDir(float displayDir)
    {
        this.displayDir = displayDir;
        transform.Find("SpinePingu").transform.localScale = new Vector3(displayDir * 0.4f, 0.4f, 0.4f);

    }

    public void StopAnimBlock()
    {
        animBlock = false;
    }

    /// <summary>
    /// Once horizontal speed stays under 0.5 for more than 0.3 s, the vehicle switches to idle
    /// once. It sets input to 0 and gear to -1, starts the idle loop and clears motor and external
    /// velocity. Any faster step resets the timer.
    /// </summary>
    void CheckForIdle()
    {
        float threshold = 0.5f;
        if (Mathf.Abs(velTotal.x) < threshold)
        {
            // A timestamp of exactly 0 means unset.
            if (idleTimestamp == 0)
            {
                idleTimestamp = Time.fixedTime;
            }
            else
            {
                float dur = Time.time - idleTimestamp;
                if (dur > 0.3f && isIdle == false)
                {
                    curInputDir = 0f;
                    gearId = -1;

                    moveAnimStr = vehicType + "_idle";
                    anim.SetAnimation(0, moveAnimStr, true);
                    speedMotor = 0f;
                    accelMotor = 0f;
                    velExtern = Vector2.zero;
                    isIdle = true;
                }
            }
        }
        else
        {
            idleTimestamp = 0;
            isIdle = false;
        }
    }

    /// <summary>
    /// Clears motion, then scales horizontal jump speed from current speed: none at or below 0.2,
    /// proportional up to 2, full jumpVelX beyond that. At jumpVelX 10 and speed 1 this is 1 / 2 *
    /// 10 = 5, then scaled by xFact.
    /// </summary>
    public void Jump(float xFact, float yFact, string animStr)
    {
        SoundMg.inst.PlayQuitSound(roller_up, 1f);

        velExtern.x = 0f;
        velExtern.y = 0f;
        speedMotor = 0f;

        //xFact
        float minSpeedBound = 0.2f;
        float maxSpeedBound = 2.0f;
        float xDir = Mathf.Sign(velTotal.x);
        float curSpeedX = Mathf.Abs(velTotal.x);

        float addX;
        if (curSpeedX <= minSpeedBound)
        {
            addX = 0;
        }
        else if (curSpeedX > minSpeedBound && curSpeedX < maxSpeedBound)
        {
            addX = curSpeedX / maxSpeedBound * motor.jumpVelX;
        }
        else
        {
            addX = motor.jumpVelX;
        }

        // The horizontal part is pushed along the slope angle. Vertical velocity is then set
        // outright, replacing the y part just added.
        AddExternVelocity(addX * xFact * xDir, controller.collInfo.groundAng * -controller.collInfo.slopeDir);
        velExtern.y = motor.jumpVelY * yFact;

        // "default" means the type name plus _jump; "none" keeps the current animation.
        string _animStr = (animStr == "default") ? vehicType + "_jump" : animStr;
        if (animStr != "none")
        {
            anim.SetAnimation(0, _animStr, false);
        }

        // PlatformCtrl is told about leaving the ground only for a jump with a vertical part.
        if (yFact != 0f && controller.collInfo.isGrounded)
        {
            controller.FireTerrainExitEv(controller.collInfo.groundObj);
            controller.DetachFromGround();
        }
    }

    /// <summary>
    /// Clears motion and adds the boost as external velocity, detaching from the ground when it has
    /// a vertical part. Unlike Jump, it ignores current speed.
    /// </summary>
    public void Boost(float boostX, float boostY, string animStr)
    {
        if (isFrozen) { return; }
        StopComplete();
        AddExternVelocity(new Vector2(boostX, boostY));

        string _animStr = (animStr == "default") ? vehicType + "_jump" : animStr;
        anim.SetAnimation(0, _animStr, false);

        if (boostY != 0f && controller.collInfo.isGrounded)
        {
            controller.FireTerrainExitEv(controller.collInfo.groundObj);
            controller.DetachFromGround();
        }
    }

    /// <summary>
    /// Freezes, then unfreezes after delay seconds via Invoke.
    /// </summary>
    public void StartPause(float delay)
    {
        Freeze();
        Invoke("Unfreeze", delay);
    }

    /// <summary>
    /// Ignored in follow mode. "None" skips the animation; Ballon, Boat and Cleaner use their own
    /// _dead animation whatever name is passed.
    /// </summary>
    public void OnDeath(string animStr)
    {
        if (doFollowAnim) { return; }

        Freeze();
        if (animStr != "None")
        {
            if (vehicType == VehicType.Ballon || vehicType == VehicType.Boat || vehicType == VehicType.Cleaner)
            {
                animStr = vehicType.ToString() + "_dead";
            }
            anim.SetAnimation(0, animStr, false);
        }
    }

    public void OnStoryDone()
    {
        Freeze();
        StopComplete();
        anim.SetAnimation(0, "Roller_joy", true);
    }

    /// <summary>
    /// Landing returns to gear 0, clears vertical velocity and plays a hit sound. A Roller plays
    /// its settle animation and then its move loop unless frozen.
    /// </summary>
    public void OnGroundEnter()
    {
        gearId = 0;
        float angToSlope = controller.collInfo.groundAng * controller.collInfo.slopeDir;
        velExtern.y = 0;

        SoundMg.inst.PlayHitSound(roller_hit, 1f);

        //settle-anim
        bool playIdleAnim = false;
        switch (vehicType)
        {
            case VehicType.Roller:
                playIdleAnim = true;
                break;

            case VehicType.Ballon:
                // SetVehicType already starts the roller loop, so no settle animation follows.
                SetVehicType(VehicType.Roller);
                playIdleAnim = false;
                break;

            case VehicType.Walk:
                anim.SetAnimation(0, "Walk_forwards", true);
                break;

            default:
                anim.SetAnimation(0, moveAnimStr, true);
                break;
        }

        if (playIdleAnim)
        {
            if (!isFrozen)
            {
                string idleAnim = vehicType + "_settle";
                anim.SetAnimation(0, idleAnim, false);
                anim.AddAnimation(0, moveAnimStr, true, 0);
            }
        }
    }

    /// <summary>
    /// Keeps a quarter of external velocity.
    /// </summary>
    public void OnFallFrom()
    {
        velExtern *= 0.25f;
    }

    public void OnWindAreaEnter(WindArea a)
    {
        isInWindZone = true;
        windForce = a.windForce;
    }

    public void OnWindAreaExit(WindArea a)
    {
        isInWindZone = false;
        windForce = Vector2.zero;
    }

    /// <summary>
    /// Only moves the transform; velocities and modes stay as they are.
    /// </summary>
    public void Respawn(Vector3 spawnPos)
    {
        transform.position = spawnPos;
    }

    /// <summary>
    /// Blocks input and idle detection and clears motor and horizontal external motion. Vertical
    /// external velocity is kept, so gravity still acts in CalcVel.
    /// </summary>
    public void Freeze()
    {
        isFrozen = true;
        velExtern.x = 0;
        accelMotor = 0;
        accelMotorDuration = 0;
        speedMotor = 0;
        gearId = 0;
    }

    /// <summary>
    /// Clears all velocity and sets gear -1, which caps motor speed at 0 until a horizontal input
    /// raises the gear. accelMotor is left unchanged.
    /// </summary>
    public void StopComplete()
    {
        velExtern.x = 0;
        velExtern.y = 0;
        speedMotor = 0;
        velPlatform = Vector2.zero;
        gearId = -1;
    }


    public void Unfreeze()
    {
        isFrozen = false;
    }

    /// <summary>
    /// Resets Motor and the colliders to baseline, then applies the type's overrides, collider
    /// shape, top-collider bone and looping animation. Any track 1 overlay fades out.
    /// </summary>
    public void SetVehicType(VehicType newType)
    {
        vehicType = newType;
        motor.SetDefault();

        SetTopColl("b_headCenter");
        SetGroundColl(0.31f, 1.3f, 5.7f, 2.7f);
        // Backwards when the last input was -1, regardless of facing.
        moveAnimStr = vehicType.ToString() + ((curInputDir == -1f) ? "_backwards" : "_forwards");
        anim.SetEmptyAnimation(1, 0.3f);
        switch (vehicType)
        {
            case VehicType.Roller:
            anim.SetAnimation(0, moveAnimStr, true);
            motor.groundFriction = 0.99f;
            motor.inAirFriction = 0.98f;
            motor.speedMaxMotor = 8;
            motor.gearFacts = new float[]    { 0.36f, 0.75f, 1f };
            motor.overAllSpeedMax = 34;

            motor.jumpVelX = 10;
            motor.jumpVelY = 19;

            motor.accelMax = 48;
            motor.mass = 1;

            motor.allowBalloon = true;
            
            motor.doSideColls = true;
            SetGroundColl(0.7f, 0.5f, 4.5f, 1f);
            break;

            case VehicType.Walk:
            transform.localScale = new Vector3(moveDirX, 1f, 1f);
            anim.SetAnimation(0, "Walk_forwards", true);
            motor.speedMaxMotor = 4;
            motor.overAllSpeedMax = 20;

            motor.doRotateToSlope = true;
            motor.allowSlopeAccel = false;
            motor.slopeAngleMax = 80;
            motor.allowBalloon = true;
            break;

            case VehicType.Boat:
            anim.SetAnimation(0, moveAnimStr, true);
            motor.mass = 2;
            motor.speedMaxMotor = 4;
            motor.overAllSpeedMax = 34f;
            motor.accelMax = 12f;

            motor.allowJump = true;

            SetGroundColl(0.31f, 1.3f, 11f, 2.7f);
            motor.animBlockDur = 0.7f;
            break;

            // Cleaner uses gravity -120 instead of -36 and short jumps of 3 and 6.
            case VehicType.Cleaner:
            motor.overAllSpeedMax = 34;
            anim.SetAnimation(0, moveAnimStr, true);
            motor.jumpVelX = 3;
            motor.jumpVelY = 6;
            motor.speedMaxMotor = 5f;
            motor.gearFacts = new float[]    { 0.22f, 0.75f, 1f };
            motor.overAllSpeedMax = 12;
            motor.gravity = -120f;
            SetGroundColl(-0.9f, 1.4f, 9f, 2.8f);
            break;

            case VehicType.Bagger:
            anim.SetAnimation(0, moveAnimStr, true);
            motor.speedMaxMotor = 5f;
            motor.allowJump = true;
            motor.jumpVelX = 10;
            motor.jumpVelY = 12;
            motor.animBlockDur = 0.7f;

            SetTopColl("bagarm4");

            break;

            // The balloon's weak gravity of -5 makes it sink slowly; with debug flying, gravity
            // turns positive so it rises.
            case VehicType.Ballon:
            anim.SetAnimation(0, moveAnimStr, true);
            motor.allowJump = false;
            motor.gravity = -5f;
            if (GameMg.inst.debug_CanFly)
            {
                motor.gravity = 3f;
            }
            motor.speedMaxMotor = 2f;
            motor.overAllSpeedMax = 12;
            // The first gear already gives 80% of the cap: 2 * 0.8 = 1.6.
            motor.gearFacts = new float[]    { 0.8f, 1f, 1f };
            SetGroundColl(0.7f, 1f, 4.5f, 1f);
            SetTopColl("balloonCenter");
            break;
        }
    }

    /// <summary>
    /// Sets the capsule used for ground contact, with offset and size in local units.
    /// </summary>
    void SetGroundColl(float x, float y, float sizeX, float sizeY)
    {
        groundColl.offset = new Vector2(x, y);
        groundColl.size = new Vector2(sizeX, sizeY);
    }

    /// <summary>
    /// Retargets the top collider to a named bone of the current skeleton.
    /// </summary>
    void SetTopColl(string boneName)
    {
        topCollBoneFollower.bone = spineComponent.skeleton.FindBone(boneName);
    }

    /// <summary>
    /// Ignored if already following. A balloon folds into a Roller, idle plays on track 1 and
    /// motion is cleared. The start position and visual rotation are saved for the tween.
    /// </summary>
    public void StartFollowAnim(GameObject targ, float tweenDur)
    {
        if (doFollowAnim) { return; }

        if (vehicType == VehicType.Ballon)
        {
            SetVehicType(VehicType.Roller);
        }

        string idleAnim = vehicType + "_idle";
        anim.SetAnimation(1, idleAnim, true);

        velExtern.x = 0;
        velExtern.y = 0;
        speedMotor = 0;
        doFollowAnim = true;

        followAnimTarg = targ;
        followStartTime = Time.time;

        startTrans = transform;
        startPos = transform.position;
        startRot = spineComponent.gameObject.transform.rotation;
        this.tweenDur = tweenDur;
    }

    /// <summary>
    /// A linear tween from the saved start to the target's current position and rotation: at
    /// tweenDur 0.35, 0.175 s gives frac 0.5. Afterwards it snaps to the target and keeps tracking
    /// it until StopFollowAnim.
    /// </summary>
    void FollowAnim()
    {
        float dur = Time.time - followStartTime;
        if (dur < tweenDur)
        {
            float frac = dur / tweenDur;
            transform.position = Vector3.Lerp(startPos, followAnimTarg.transform.position, frac);

            spineComponent.gameObject.transform.rotation = Quaternion.Slerp(startRot, followAnimTarg.transform.rotation, frac);
        }
        else
        {
            transform.position = followAnimTarg.transform.position;
            spineComponent.gameObject.transform.rotation = followAnimTarg.transform.rotation;
        }
    }

    /// <summary>
    /// Leaves follow mode, so physics resume on the next step.
    /// </summary>
    public void StopFollowAnim()
    {
        doFollowAnim = false;
        followAnimTarg = null;
        anim.SetEmptyAnimation(1, 0.5f);
    }

    /// <summary>
    /// Plays a one-shot animation on track 1 that fades out over 0.5 s once it ends.
    /// </summary>
    public void PlayAnimOverlay(string animName)
    {
        anim.SetAnimation(1, animName, false);
        anim.AddEmptyAnimation(1, 0.5f, 0);
    }
}
