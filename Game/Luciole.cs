/*
 * Drives a single floating light that wanders around a centre point, steers clear of obstacles,
 * keeps near the ground, and finally flies home and removes itself. Each frame Update turns it to
 * face the camera and moves it, either wandering or, once Fonce is called, easing toward its
 * target. Three self-rescheduling checks (collision, ground, lifetime) run through Relais on
 * timers and adjust the shared steering state tendance and manoeuvre. The routines counter tracks
 * how many of these checks are pending, so Dissiper can wait until none remain before removing the
 * object.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using CompilerGenerated;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Luciole : MonoBehaviour
{
	[NonSerialized]
    public static Journee journee;

    public Vector3 centre;
    public Vector3 forward;

    /// <summary>
    /// The desired direction; forward turns toward it each frame at up to manoeuvre radians per
    /// second.
    /// </summary>
    private Vector3 tendance;
    private float manoeuvre;
    private float date;

    /// <summary>
    /// Length of the random offset added to each new aim; temps lowers it, so later aims lie closer
    /// to centre.
    /// </summary>
    public float initiative;

    private float rayon;

    public EmetteurDeLucioles emetteur;

    /// <summary>
    /// Number of check callbacks still outstanding: each check decrements it on entry and
    /// increments it again only when it reschedules itself.
    /// </summary>
    private int routines;
    private bool dissipation;
    private bool rappatriment;
    private Vector3 departRappatriment;
    private float tempsRappatriment;
    
    private GameComponent retourActif;
    
    /// <summary>
    /// Shared by every instance; SetRetour picks the nearest entry as the return target.
    /// </summary>
    [NonSerialized]
    public static HashSet<GameComponent> pointsAttirants = new HashSet<GameComponent>();
    private float tempsMinimum;

    public virtual void Start()
    {
        if (journee == null)
            journee = Journee.instance;
        initiative = Calcule.De(8, 4, 0.5f);
        manoeuvre = 0.5f;
        rayon = 2;
        // Counts the three checks started just below, each of which begins by decrementing.
        routines += 3;
        date = Time.time;
        tempsMinimum = Time.time + Neo.gameMode.minimumTimeForCrystalSoulAbsorption;
        testCollision();
        testSol();
        temps();
    }

    public virtual void Update()
    {
        this.transform.LookAt(
            Camera.main.transform);

        if (!rappatriment)
            Wander();
        else
            GoBack();
    }

    public virtual void Facing(GameObject target)
    {
        target.transform.rotation =
            Quaternion
                .identity;
        target.transform.rotation =
            Camera.main.transform.rotation;
        target.transform.forward =
            target.transform.forward * -1f;
        target.transform.Rotate(
            new Vector3(90f, 0.0f, 0.0f), Space.Self);
        Vector3 versCamera =
            target.transform.InverseTransformPoint(
                Camera.main.transform.position);
        float angle = -Mathf.Atan(
                          versCamera.x / versCamera.y) *
                      Mathf.Rad2Deg;
        target.transform.Rotate(-90f, 0.0f, -angle,
            Space.Self);
    }

    public virtual void Wander()
    {
        // A new aim is drawn when there is none, or when forward has come within 10 degrees of it,
        // so the light keeps swerving instead of settling.
        if (tendance == Vector3.zero ||
            Vector3.Angle(forward, tendance) < 10f)
        {
            Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle;
            // The aim is the direction to centre plus a random unit offset scaled by initiative;
            // far from centre the pull dominates, and close in the random part does.
            tendance = ((centre -
                         this.transform.position +
                         new Vector3(insideUnitCircle.x,
                             UnityEngine.Random.value - 0.5f,
                             insideUnitCircle.y)
                             .normalized *
                         initiative)
                        .normalized);
            manoeuvre = 0.5f;
        }

        // Speed is a fixed 2 units per second along forward.
        forward = Vector3.RotateTowards(forward,
            tendance,
            manoeuvre * Time.deltaTime,
            manoeuvre * Time.deltaTime).normalized;
        this.transform.position =
            this.transform.position +
            forward * Time.deltaTime * 2f;
    }

    public virtual void GoBack()
    {
        // Vector3.Lerp clamps its factor, so the light rests on centre once the eased value
        // reaches 1.
        this.transform.position =
            Vector3.Lerp(departRappatriment, centre,
                Calcule.EaseIn(0, 1,
                    Time.time - tempsRappatriment));
        // After one second the trip counts as done; the dissipation flag keeps Dissiper from being
        // started again on later frames.
        if (Time.time - tempsRappatriment >= 1f && !dissipation)
            Dissiper();
    }

    public virtual void testCollision()
    {
        // Unity's equality reports destroyed objects as null, so a callback arriving after removal
        // stops here without touching routines.
        if (this == null)
            return;
        --routines;
        // While dissipating, the check exits without rescheduling, so routines drops and Dissiper
        // can finish.
        if (dissipation)
            return;
        RaycastHit impact = new RaycastHit();
        if (Physics.Raycast(
            this.transform.position, forward,
            out impact, 2f,
            Neo.VisibleLayers()))
        {
            // The sphere cast uses the visible layers further masked by a fixed constant; the hit
            // normals are summed to find which way to steer.
            RaycastHit[] contacts =
                Physics.SphereCastAll(
                    this.transform.position,
                    0.5f, forward, 2f,
                    Neo.VisibleLayers() & 524288);
            Vector3 normale = Vector3.zero;
            foreach (RaycastHit contact in contacts)
                normale += contact.normal;
            // With no hits the sum stays zero, so the division by contacts.Length below only runs
            // when there are contacts.
            if (normale.magnitude > 0.5f)
            {
                // Blending in half the normal and raising manoeuvre to 5 makes a sharp turn away,
                // and the position is pushed back by this frame's step measured along the averaged
                // normal.
                tendance =
                    (tendance +
                     normale.normalized * 0.5f)
                    .normalized;
                manoeuvre = 5f;
                this.transform.position =
                    this.transform.position -
                    normale *
                    Vector3.Dot(
                        forward * Time.deltaTime * 2f,
                        normale /
                        (float) contacts.Length
                    );
            }

            // While something is ahead the check runs again with no delay; otherwise it runs once
            // a second.
            ++routines;
            this.Relais(new vf(this.testCollision), 0.0f);
        }
        else
        {
            ++routines;
            this.Relais(new vf(this.testCollision), 1f);
        }
    }

    public virtual void testSol()
    {
        if (this == null)
            return;
        --routines;
        if (dissipation)
            return;
        RaycastHit impact = new RaycastHit();
        if (Physics.Raycast(
            this.transform.position, -Vector3.up,
            out impact, 20f,
            Neo.VisibleLayers()))
        {
            // Keeps the height between about 1.6 and 2 units: too high tilts the aim down, too low
            // tilts it up, each only if not already heading that way, then it rechecks after 0.1
            // s. With no ground within 20 units nothing changes, and the next check comes in 0.5
            // s.
            if (impact.distance > 2f &&
                tendance.y >= 0f)
            {
                tendance.y = -0.1f;
                tendance.Normalize();
                ++routines;
                this.Relais(new vf(this.testSol), 0.1f);
                return;
            }

            if (impact.distance < 1.6f &&
                tendance.y <= 0f)
            {
                tendance.y = 0.1f;
                tendance.Normalize();
                ++routines;
                this.Relais(new vf(this.testSol),
                    0.1f);
                return;
            }
        }

        ++routines;
        this.Relais(new vf(this.testSol),
            0.5f);
    }

    public virtual void temps()
    {
        if (this == null)
            return;
        --routines;
        if (dissipation)
            return;
        // && binds tighter than ||, so this fires when the emitter is fading without alwaysEmit,
        // when the light is over 20 s old, or when it has a return target.
        if (this.emetteur != null &&
                !this.emetteur.alwaysEmit &&
                this.emetteur.gradateur.position < 0.1f ||
            this.date < Time.time - 20f ||
            this.retourActif != null)
        {
            // Spending initiative shrinks later random offsets and raising manoeuvre tightens
            // turns, so the light closes on centre; once initiative runs out, turning grows ten
            // times more slowly.
            if (this.initiative > 0f)
            {
                --this.initiative;
                this.manoeuvre += 0.1f;
            }
            else
                this.manoeuvre += 0.01f;

            // Homing starts only for a light that has a target, is at least 60 s past its minimum
            // time and is already within 10 units of centre.
            if (this.retourActif != null &&
                Time.time > this.tempsMinimum + 60f &&
                Vector3.Distance(transform.position, centre) < 10f)
            {
                Debug.Log(
                    RuntimeServices.op_Addition(
                        "rappatriment de la luciole de ",
                        this.gameObject.name));
                this.Fonce(this.centre);
            }

            // Dissipates when within 2 units of centre after the minimum time, or at once when the
            // emitter has nearly faded out.
            if (Vector3.Distance(
                    this.transform.position,
                    this.centre) < 2f &&
                Time.time > this.tempsMinimum ||
                (this.emetteur != null &&
                 this.emetteur.gradateur.position <
                 0.01f))
                this.Dissiper();
        }

        ++routines;
        this.Relais(new vf(this.temps),
            1f);
    }

    /// <summary>
    /// Retries every 0.5 s until routines reaches zero, so no pending check runs on a removed
    /// object. Then it leaves the emitter's list, sends its game object to the return target in an
    /// AddAme message, and removes itself; any exception is caught and ignored.
    /// </summary>
    public virtual void Dissiper()
    {
        try
        {
            dissipation = true;
            if (routines > 0)
                this.Relais(new vf(this.Dissiper), 0.5f);
            else
            {
                if (this.emetteur != null)
                {
                    for (int index = 0;
                         index < this.emetteur.lucioles.length;
                         ++index)
                        if (RuntimeServices.EqualityOperator(
                                this.emetteur.lucioles[index],
                                this))
                            this.emetteur.lucioles
                                .RemoveAt(index);
                }

                if (this.retourActif != null)
                    this.retourActif.Message(
                        "AddAme",
                        this.gameObject);
                Architecte.RemoveComponent(
                    this.gameObject);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Uses the global scheduler when a Neo instance exists; otherwise it uses the emitter's, so
    /// emetteur must then be set.
    /// </summary>
    public virtual void Relais(
        vf fonction,
        float delais
    )
    {
        if (Neo.instance != null)
            Neo.Relais(fonction, delais);
        else
            this.emetteur.Relais(fonction, delais);
    }

    /// <summary>
    /// Stores the destination and the start point and time that GoBack interpolates from; Update
    /// switches to GoBack on the next frame.
    /// </summary>
    public virtual void Fonce(Vector3 position)
    {
        this.centre = position;
        this.rappatriment = true;
        this.tempsRappatriment = Time.time;
        this.departRappatriment = this.transform.position;
    }

    /// <summary>
    /// Parents the soul under this light and takes its name, then picks the nearest entry of
    /// pointsAttirants as return target and moves centre there, so wandering drifts toward it. With
    /// an empty set, centre is left unchanged.
    /// </summary>
    public virtual void SetRetour(Ame a)
    {
        a.transform.parent =
            this.gameObject.transform;
        this.gameObject.name = a.nom;
        foreach (GameComponent gameComponent in pointsAttirants)
        {
            if (this.retourActif == null ||
                Vector3.Distance(
                    this.retourActif.transform.position,
                    this.transform.position) >
                Vector3.Distance(
                    gameComponent.transform.position,
                    this.transform.position))
                this.retourActif = gameComponent;
        }

        if (this.retourActif != null)
            this.centre =
                this.retourActif.transform.position;
    }

    public virtual void Main()
    {
    }
}
