/*
 * Drives an orbiting camera around one shared target point. Each Update reads keyboard and mouse
 * into decaying velocities for pan, rotation, zoom and climb, clamps them, and can slide the pan
 * off solid voxels. It then applies them to the static Target, the yaw, the pitch and the
 * distance. The transform is rebuilt from those four values each frame, so they are the real state
 * and the transform only follows them. The Positionner overloads work the other way and derive
 * those values from a given pose. Update also moves the gizmos, measures the ground under the
 * target, can ease the target toward that ground, and switches the cursor objects through
 * displayCurseur.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CameraScript : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Copy of CheckBoutonControle taken at the start of each Update, readable from other classes
	/// without an instance.
	/// </summary>
	[NonSerialized()]
	public static bool BoutonControle;
	/// <summary>
	/// Min and max of Eloignement. Update overwrites it every frame from the current mode, so the
	/// value set here only holds for the first clamp.
	/// </summary>
	public UnityEngine.Vector2 LimitesDistance = new UnityEngine.Vector2(20, 100);
	public Neo neo;
	public bool FreeCam;
	/// <summary>
	/// Pitch used instead of the clamped one when FreeCam is off.
	/// </summary>
	public float FixCam;
	public float Eloignement;
	/// <summary>
	/// Pitch range in degrees, used when FreeCam is on; like LimitesDistance, Update rewrites it
	/// every frame.
	/// </summary>
	public UnityEngine.Vector2 Limites;
	public float AngleDeVue;
	public float Attenuation;
	public bool Ajustement;
	public float VitesseAjustement;
	public UnityEngine.GameObject GizmoTarget;
	public UnityEngine.GameObject GizmoLevel;
	public UnityEngine.GameObject GizmoGrid;
	public UnityEngine.GameObject CursorNormal;
	public UnityEngine.GameObject CursorMove;
	public UnityEngine.GameObject CursorRotate;
	private float GizmoCercleActive;
	private float GizmoBarreActivee;
	/// <summary>
	/// The point the camera orbits and looks at. It is static, so every instance and the static
	/// GetIndex and GetVoxel share one target.
	/// </summary>
	[NonSerialized()]
	public static UnityEngine.Vector3 Target;
	[NonSerialized()]
	public static bool TranslationActif;
	private UnityEngine.Vector2 DimensionsTriangle;
	private UnityEngine.Vector2 VectOrientation;
	private UnityEngine.Vector2 VectOrientation2;
	private UnityEngine.Vector3 AngleDroit;
	private UnityEngine.Vector3 TopTriangle;
	private UnityEngine.Vector2 MouseDragDisp;
	/// <summary>
	/// Per-frame velocities for pan, rotation (x is yaw, y is pitch), zoom and climb. Input adds to
	/// them, and Update damps them, clamps them to ±5 and applies them.
	/// </summary>
	private UnityEngine.Vector3 CamVitesse;
	private UnityEngine.Vector2 RotVitesse;
	private float ZoomVitesse;
	private float ClimbVitesse;
	private float AttenTranslate;
	private float AttenRotation;
	private float AttenZoom;
	private float AttenClimb;
	/// <summary>
	/// Held state of mouse buttons 0, 1 and 2, kept from their down and up events.
	/// </summary>
	private bool Mouse1;
	private bool Mouse2;
	private bool Mouse3;
	public float CamOrientation;
	private UnityEngine.Vector3 CamPosition = UnityEngine.Vector3.zero;
	private float HauteurSol;
	public float VitesseDeplacement;
	public int DeltaAverageCount = 10;
	public float AverageDelta;
	public Classeur<float> DeltaArray = new Classeur<float>();
	public bool cinematique;
	public UnityEngine.Vector3 mainTarget;
	public bool BlocsBloquent;
	public float activeDelai;
	
	static CameraScript()
	{
	}
	
	/// <summary>
	/// Only waits for the end of the first frame; Unity runs it as a coroutine because it returns
	/// IEnumerator.
	/// </summary>
	public virtual System.Collections.IEnumerator Start()
	{
		yield return new UnityEngine.WaitForEndOfFrame();
	}
	
	public virtual void Update()
	{
		bool appuye = true;
		mainTarget = Target;
		UnityEngine.RaycastHit impact = default(UnityEngine.RaycastHit);
		BoutonControle = CheckBoutonControle;
		if (cinematique)
		{
			GizmoTarget.transform.renderer.enabled = false;
			GizmoTarget.GetComponent<UnityEngine.LineRenderer>().enabled = false;
		}
		else
		{
			// Damping: each velocity keeps (1 - 10 × delta) of itself per frame. At 60 fps (delta
			// ≈ 0.0167) that is about 0.83, so motion fades within a fraction of a second once
			// input stops.
			AverageDelta = UnityEngine.Time.smoothDeltaTime;
			CamVitesse = CamVitesse * (1 - AverageDelta * 10);
			RotVitesse = RotVitesse * (1 - AverageDelta * 10);
			ZoomVitesse *= 1 - AverageDelta * 10;
			ClimbVitesse *= 1 - AverageDelta * 10;
			// Gains scale with the frame time. At 60 fps AttenTranslate ≈ 0.083 and AttenRotation
			// ≈ 0.83, while AttenZoom and AttenClimb are 8.
			AttenTranslate = 0.05f * AverageDelta * 100;
			AttenRotation = 0.5f * AverageDelta * 100;
			AttenZoom = 8 * AverageDelta * 60;
			AttenClimb = 8 * AverageDelta * 60;
			if (UnityEngine.Input.GetMouseButtonDown(0))
				Mouse1 = true;
			if (UnityEngine.Input.GetMouseButtonUp(0))
				Mouse1 = false;
			if (UnityEngine.Input.GetMouseButtonDown(1))
				Mouse2 = true;
			if (UnityEngine.Input.GetMouseButtonUp(1))
				Mouse2 = false;
			if (UnityEngine.Input.GetMouseButtonDown(2))
				Mouse3 = true;
			if (UnityEngine.Input.GetMouseButtonUp(2))
				Mouse3 = false;
			MouseDragDisp = new UnityEngine.Vector2(UnityEngine.Input.GetAxis("Mouse X"), UnityEngine.Input.GetAxis("Mouse Y"));
			// Unit vectors on the ground plane (x, z). VectOrientation points along the yaw and
			// VectOrientation2 a quarter turn to its right; they drive forward/back and sideways
			// pan.
			VectOrientation = new UnityEngine.Vector2(UnityEngine.Mathf.Sin(CamOrientation * UnityEngine.Mathf.Deg2Rad), UnityEngine.Mathf.Cos(CamOrientation * UnityEngine.Mathf.Deg2Rad));
			VectOrientation2 = new UnityEngine.Vector2(UnityEngine.Mathf.Sin(CamOrientation * UnityEngine.Mathf.Deg2Rad + 1.57079637f), UnityEngine.Mathf.Cos(CamOrientation * UnityEngine.Mathf.Deg2Rad + 1.57079637f));
			// Base keyboard speed. At 60 fps the last factor is 1, giving VitesseDeplacement ×
			// 0.083 × Attenuation.
			float vitesse = VitesseDeplacement * AttenTranslate * Attenuation * (AverageDelta * 60);
			// Sets the normal cursor first. Any input below calls displayCurseur again with its
			// own mode, and the last call in the frame wins.
			displayCurseur(0);
			// All camera input is ignored unless Picking.actif; the velocities still decay and are
			// applied below.
			if (Picking.actif)
			{
				if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.A))
				{
					// Pan is scaled by Eloignement, so a camera twice as far away pans twice as
					// fast over the ground.
					CamVitesse = CamVitesse - new UnityEngine.Vector3(VectOrientation2.x, 0, VectOrientation2.y) * vitesse * Eloignement;
					displayCurseur(1);
				}
				if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.D))
				{
					CamVitesse = CamVitesse + new UnityEngine.Vector3(VectOrientation2.x, 0, VectOrientation2.y) * vitesse * Eloignement;
					displayCurseur(1);
				}
				if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.S))
				{
					CamVitesse = CamVitesse - new UnityEngine.Vector3(VectOrientation.x, 0, VectOrientation.y) * vitesse * Eloignement;
					displayCurseur(1);
				}
				if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.W))
				{
					CamVitesse = CamVitesse + new UnityEngine.Vector3(VectOrientation.x, 0, VectOrientation.y) * vitesse * Eloignement;
					displayCurseur(1);
				}
				// The middle button drags rotation; while it is held, the keyboard rotation keys
				// are ignored.
				if (Mouse3 == appuye)
				{
					RotVitesse = RotVitesse - new UnityEngine.Vector2(- MouseDragDisp.x, MouseDragDisp.y) * AttenRotation;
					displayCurseur(2);
				}
				else
				{
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow))
					{
						RotVitesse = RotVitesse - new UnityEngine.Vector2(150, 0) * vitesse;
						displayCurseur(2);
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow))
					{
						RotVitesse = RotVitesse + new UnityEngine.Vector2(150, 0) * vitesse;
						displayCurseur(2);
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow))
					{
						RotVitesse = RotVitesse + new UnityEngine.Vector2(0, 150) * vitesse;
						displayCurseur(2);
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow))
					{
						RotVitesse = RotVitesse - new UnityEngine.Vector2(0, 150) * vitesse;
						displayCurseur(2);
					}
					// E and Q turn the yaw like the right and left arrows. With Shift held they
					// tilt the pitch like the up and down arrows.
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.E))
					{
						if ((UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift)) || (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift)))
						{
							RotVitesse = RotVitesse + new UnityEngine.Vector2(0, 150) * vitesse;
							displayCurseur(2);
						}
						else
						{
							RotVitesse = RotVitesse - new UnityEngine.Vector2(150, 0) * vitesse;
							displayCurseur(2);
						}
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Q))
					{
						if ((UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift)) || (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift)))
						{
							RotVitesse = RotVitesse - new UnityEngine.Vector2(0, 150) * vitesse;
							displayCurseur(2);
						}
						else
						{
							RotVitesse = RotVitesse + new UnityEngine.Vector2(150, 0) * vitesse;
							displayCurseur(2);
						}
					}
				}
				// With Shift, X and Z change the distance. Without it they raise or lower the
				// target and turn off Ajustement, so the ground following does not pull the target
				// back.
				if ((UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift)) || (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift)))
				{
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.X))
					{
						ZoomVitesse += 15 * AttenZoom * vitesse;
						displayCurseur(3);
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Z))
					{
						ZoomVitesse -= 15 * AttenZoom * vitesse;
						displayCurseur(3);
					}
				}
				else
				{
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.X))
					{
						ClimbVitesse = ClimbVitesse + (Eloignement * 0.15f) * AttenClimb * vitesse;
						Ajustement = false;
						displayCurseur(3);
					}
					if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Z))
					{
						ClimbVitesse = ClimbVitesse - (Eloignement * 0.15f) * AttenClimb * vitesse;
						Ajustement = false;
						displayCurseur(3);
					}
				}
				// Space plus a left drag pans against the mouse motion along the right and forward
				// vectors. Otherwise Space plus a right drag rotates.
				if (BoutonControle)
				{
					if (Mouse1 == appuye && TranslationActif)
					{
						CamVitesse = CamVitesse - new UnityEngine.Vector3(VectOrientation2.x * MouseDragDisp.x * AttenTranslate * Eloignement * Attenuation, 0, VectOrientation2.y * MouseDragDisp.x * AttenTranslate * Eloignement * Attenuation);
						CamVitesse = CamVitesse - new UnityEngine.Vector3(VectOrientation.x * MouseDragDisp.y * AttenTranslate * Eloignement * Attenuation, 0, VectOrientation.y * MouseDragDisp.y * AttenTranslate * Eloignement * Attenuation);
						displayCurseur(1);
					}
					else
					{
						if (Mouse2 == appuye)
						{
							RotVitesse = RotVitesse - new UnityEngine.Vector2(- MouseDragDisp.x, MouseDragDisp.y) * AttenRotation;
							displayCurseur(2);
						}
					}
				}
				// The wheel zooms while Shift or Space is held, and climbs otherwise.
				if ((UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift)) || (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift)) || BoutonControle)
				{
					if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
					{
						ZoomVitesse -= UnityEngine.Input.GetAxis("Mouse ScrollWheel") * (Eloignement * 0.02f * AttenZoom);
						displayCurseur(3);
					}
				}
				else
				{
					if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
					{
						ClimbVitesse += UnityEngine.Input.GetAxis("Mouse ScrollWheel") * (Eloignement * 0.005f * AttenClimb);
						Ajustement = false;
						displayCurseur(3);
					}
				}
			}
			// Each component is clamped to ±5, which bounds how far a single frame can move the
			// target.
			CamVitesse = new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(CamVitesse.x, - 5, 5), UnityEngine.Mathf.Clamp(CamVitesse.y, - 5, 5), UnityEngine.Mathf.Clamp(CamVitesse.z, - 5, 5));
			RotVitesse = new UnityEngine.Vector2(UnityEngine.Mathf.Clamp(RotVitesse.x, - 5, 5), UnityEngine.Mathf.Clamp(RotVitesse.y, - 5, 5));
			ClimbVitesse = UnityEngine.Mathf.Clamp(ClimbVitesse, - 5, 5);
			ZoomVitesse = UnityEngine.Mathf.Clamp(ZoomVitesse, - 5, 5);
			// Deflection runs before the velocity is added to Target, so the step applied is the
			// slid one.
			if (Architecte.commence && BlocsBloquent)
				BloquerBlocs();
			Target = Target + CamVitesse;
			AngleDeVue += RotVitesse.y;
			CamOrientation += RotVitesse.x;
			Target.y = Target.y + ClimbVitesse;
			Eloignement += ZoomVitesse;
			// This clamp uses the limits chosen in the previous frame; the mode switch below only
			// takes effect from the next clamp.
			Eloignement = UnityEngine.Mathf.Clamp(Eloignement, LimitesDistance.x, LimitesDistance.y);
			if (FreeCam)
			{
				AngleDeVue = UnityEngine.Mathf.Clamp(AngleDeVue, Limites.x, Limites.y);
			}
			else
				AngleDeVue = FixCam;
			// Debug and editor modes allow near-vertical pitch and a close range. An active slice
			// locks the pitch at 45°.
			if (Neo.modeDebug || Neo.modeEditeur)
			{
				Limites = new UnityEngine.Vector2(- 85, 85);
				LimitesDistance = new UnityEngine.Vector2(1, 100);
			}
			else if (Neo.slice && Neo.slice.actif)
			{
				Limites = new UnityEngine.Vector2(45, 45);
				LimitesDistance = new UnityEngine.Vector2(15, 35);
			}
			else
			{
				Limites = new UnityEngine.Vector2(0, 75);
				LimitesDistance = new UnityEngine.Vector2(15, 75);
			}
			// Places the camera on a right triangle: the horizontal leg is cos(pitch) × distance
			// behind the target along the yaw, and the vertical leg is sin(pitch) × distance above
			// it. With pitch 30 and distance 20, the camera sits 17.32 back and 10 up, and
			// Euler(30, yaw, 0) aims it at Target.
			DimensionsTriangle = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(AngleDeVue * UnityEngine.Mathf.Deg2Rad) * Eloignement, UnityEngine.Mathf.Sin(AngleDeVue * UnityEngine.Mathf.Deg2Rad) * Eloignement);
			AngleDroit = Target + new UnityEngine.Vector3(UnityEngine.Mathf.Sin(CamOrientation * UnityEngine.Mathf.Deg2Rad), 0, UnityEngine.Mathf.Cos(CamOrientation * UnityEngine.Mathf.Deg2Rad)) * - DimensionsTriangle.x;
			TopTriangle = AngleDroit + new UnityEngine.Vector3(0, DimensionsTriangle.y, 0);
			transform.position = TopTriangle;
			transform.rotation = UnityEngine.Quaternion.Euler(AngleDeVue, CamOrientation, 0);
			// Records the last time the camera moved; the vertical line gizmo stays visible for 2
			// s after the last pan.
			if (CamVitesse != UnityEngine.Vector3.zero || RotVitesse != UnityEngine.Vector2.zero)
				GizmoCercleActive = UnityEngine.Time.time;
			if (CamVitesse != UnityEngine.Vector3.zero)
				GizmoBarreActivee = UnityEngine.Time.time;
			GizmoTarget.GetComponent<UnityEngine.LineRenderer>().enabled = GizmoBarreActivee + 2 > UnityEngine.Time.time;
			GizmoTarget.transform.position = Target;
			GizmoTarget.transform.rotation = UnityEngine.Quaternion.identity;
			// Looks for the ground under the target. Once Architecte.commence, it climbs voxel by
			// voxel from the target's voxel to the first empty one, then casts downward from one
			// unit above it with layer mask 1024.
			int indexSol = Voxel.GetScalaire(Calcule.RoundVecteur(Target));
			Voxel voxelSol = Architecte.GetVoxel(indexSol, true);
			while (Architecte.commence && Voxel.NonVide(indexSol))
			{
				indexSol += Voxel.up;
				voxelSol = Architecte.GetVoxel(indexSol, true);
			};
			// The ray length is that voxel's height, with 0.1 as a floor. A hit puts the ground
			// 0.1 above the hit point; a miss leaves HauteurSol at 0, which blocks the toggle and
			// the ground following below.
			if (UnityEngine.Physics.Raycast(new UnityEngine.Vector3(Target.x, Voxel.GetY(indexSol) + 1, Target.z), - UnityEngine.Vector3.up, out impact, UnityEngine.Mathf.Max(Voxel.GetY(indexSol), 0.1f), 1024))
				HauteurSol = impact.point.y + 0.1f;
			else
				HauteurSol = 0;
			// The line endpoint is local to the gizmo, so an offset of ground minus target draws
			// the line down to the ground.
			GizmoTarget.GetComponent<UnityEngine.LineRenderer>().SetPosition(1, new UnityEngine.Vector3(0, HauteurSol - Target.y, 0));
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.LeftAlt) && HauteurSol != 0)
				Ajustement = !Ajustement;
			// Ground following moves the target by (height above ground) × VitesseAjustement ×
			// deltaTime toward HauteurSol each frame. For example, 10 above the ground with speed
			// 2 and 0.02 s gives 0.4 down. It is skipped when the target is 30 or more above the
			// ground.
			if (Ajustement && HauteurSol != 0 && !(Target.y - HauteurSol >= 30))
				Target.y = Target.y + ((Target.y - HauteurSol) * VitesseAjustement) * - UnityEngine.Time.deltaTime;
			// The grid follows the target in x and z but stays at height 0, unrotated, and is
			// shown only in editor mode.
			GizmoGrid.transform.position = GizmoTarget.transform.position;
			UnityEngine.Vector3 positionGrille = GizmoGrid.transform.position;
			positionGrille.y = 0;
			GizmoGrid.transform.position = positionGrille;
			GizmoGrid.transform.rotation = UnityEngine.Quaternion.identity;
			GizmoGrid.SetActive(Architecte.editorMode);
			// Set back to true at the end of every Update, so a false set from elsewhere only
			// blocks the Space drag pan until this point is reached again.
			TranslationActif = true;
		}
	}
	
	/// <summary>
	/// Moves the camera while keeping its current rotation.
	/// </summary>
	public virtual void Positionner(UnityEngine.Vector3 p)
	{
		this.Positionner(p, transform.rotation);
	}
	
	/// <summary>
	/// Sets the distance first, so the target is placed at the new distance.
	/// </summary>
	public virtual void Positionner(UnityEngine.Vector3 p, UnityEngine.Quaternion r, float e)
	{
		Eloignement = e;
		this.Positionner(p, r);
	}
	
	/// <summary>
	/// Sets the pose directly and derives the orbit state from it, putting Target Eloignement ahead
	/// along the new forward. Euler angles come back in 0–360, so values above 180 are shifted
	/// down: 350 becomes -10, matching the negative pitch Limites allows. The next Update rebuilds
	/// the same pose from these values, within the clamps.
	/// </summary>
	public virtual void Positionner(UnityEngine.Vector3 p, UnityEngine.Quaternion r)
	{
		transform.position = p;
		transform.rotation = r;
		Target = p + transform.forward * Eloignement;
		AngleDeVue = r.eulerAngles.x;
		if (!(AngleDeVue <= 180))
			AngleDeVue -= 360;
		CamOrientation = r.eulerAngles.y;
		if (!(CamOrientation <= 180))
			CamOrientation -= 360;
	}
	
	/// <summary>
	/// Rolling average of the last DeltaAverageCount frame times. When the list is full, the oldest
	/// entry is dropped before the current deltaTime is added; with a window of 10 and 3 samples so
	/// far, it averages those 3. The parameter hides the field of the same name.
	/// </summary>
	public virtual float AverageDeltaTime(int DeltaAverageCount)
	{
		float somme = default(float);
		if (DeltaArray.length >= DeltaAverageCount)
			DeltaArray.RemoveAt(0);
		DeltaArray.Add(UnityEngine.Time.deltaTime);
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(DeltaArray);
		while (enumerator.MoveNext())
		{
			float delta = RuntimeServices.UnboxSingle(enumerator.Current);
			somme += delta;
			UnityRuntimeServices.Update(enumerator, delta);
		};
		return somme / DeltaArray.length;
	}
	
	/// <summary>
	/// True while Space is held; Update polls it into BoutonControle each frame.
	/// </summary>
	public virtual bool CheckBoutonControle
	{
		get
		{
			return UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space);
		}
	}
	
	/// <summary>
	/// Zeroes the x pan when the voxel the target would move into along x is full.
	/// </summary>
	public virtual void BloquerBlocs2()
	{
		int indexX = Voxel.GetScalaire(Target + UnityEngine.Vector3.right * CamVitesse.x);
		if (Voxel.Plein(indexX))
			CamVitesse.x = 0;
	}
	
	/// <summary>
	/// Slides the pan velocity along walls by casting a ray from just above Target along CamVitesse
	/// for its length. Each hit is tested 0.01 inside the surface; a voxel that is not full lets
	/// the ray go on from there with the remaining length. On a full voxel, the velocity becomes
	/// 99% of the way to the hit plus the rest with its normal part removed and its length kept.
	/// Any deflection restarts the test with the new velocity; the loop ends when a pass deflects
	/// nothing.
	/// </summary>
	public virtual void BloquerBlocs()
	{
		UnityEngine.RaycastHit impact = default(UnityEngine.RaycastHit);
		for (; ; )
		{
			UnityEngine.Vector3 origine = Target + UnityEngine.Vector3.up * 0.01f;
			float parcouru = 0;
			float restant = CamVitesse.magnitude;
			bool devie = false;
			while (UnityEngine.Physics.Raycast(origine, CamVitesse, out impact, restant))
			{
				parcouru += impact.distance;
				restant -= impact.distance;
				origine = impact.point - impact.normal * 0.01f;
				int indexTouche = Voxel.GetScalaire(origine);
				if (Voxel.Plein(indexTouche))
				{
					// Example: velocity (1,0,0) hits a wall 0.5 away with normal (-1,0,0). avance
					// is (0.495,0,0) and reste (0.505,0,0) is all normal, so reste becomes zero
					// and CamVitesse is (0.495,0,0); the next ray is shorter than the wall
					// distance and ends the loop.
					UnityEngine.Vector3 avance = 0.99f * parcouru * CamVitesse.normalized;
					UnityEngine.Vector3 reste = CamVitesse - avance;
					UnityEngine.Vector3 projection = UnityEngine.Vector3.Project(reste, impact.normal);
					// A rest already parallel to the wall has nothing to remove, so the velocity
					// is left as it is and the loop stops.
					if (!(projection.magnitude <= 0.0001f))
					{
						float longueur = reste.magnitude;
						reste -= projection;
						// A rest that was all normal is now zero and cannot be normalized, so it
						// stays zero.
						if (!(reste.sqrMagnitude <= 0))
							reste = reste.normalized * longueur;
						CamVitesse = avance + reste;
						devie = true;
					}
					break;
				}
			};
			if (!devie)
				return ;
		};
	}
	
	/// <summary>
	/// A positive curseur refreshes the timer. After 2 s without input every cursor is hidden. Mode 3
	/// shows the normal cursor.
	/// </summary>
	public virtual void displayCurseur(int curseur)
	{
		if (curseur > 0)
			activeDelai = UnityEngine.Time.time;
		if (!(activeDelai + 2 >= UnityEngine.Time.time))
			curseur = - 1;
		// Any value other than -1 to 3, such as 4, leaves every cursor as it was.
		if (curseur == - 1)
		{
			CursorNormal.SetActive(false);
			CursorMove.SetActive(false);
			CursorRotate.SetActive(false);
		}
		else if (curseur == 0)
		{
			CursorNormal.SetActive(true);
			CursorMove.SetActive(false);
			CursorRotate.SetActive(false);
		}
		else if (curseur == 1)
		{
			CursorNormal.SetActive(false);
			CursorMove.SetActive(true);
			CursorRotate.SetActive(false);
		}
		else if (curseur == 2)
		{
			CursorNormal.SetActive(false);
			CursorMove.SetActive(false);
			CursorRotate.SetActive(true);
		}
		else if (curseur == 3)
		{
			CursorNormal.SetActive(true);
			CursorMove.SetActive(false);
			CursorRotate.SetActive(false);
		}
	}
	
	/// <summary>
	/// Voxel index of the shared Target, usable without an instance.
	/// </summary>
	public static int GetIndex()
	{
		return Voxel.GetScalaire(CameraScript.Target);
	}
	
	public static Voxel GetVoxel()
	{
		return Architecte.GetVoxel(CameraScript.GetIndex());
	}
}
