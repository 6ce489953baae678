// Stand-in for UnityEngine.Camera (engine not rebuilt): renders nothing (its scripts' OnRenderImage
// still runs each frame); projects between the screen and the world with a real perspective.
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, depth;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		public static Camera[] allCameras
		{
			get { return FrameRunner.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			cullingMask = other.cullingMask;
			depth = other.depth;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public void RenderWithShader(Shader shader, string replacementTag) { }

		/// <summary>After LateUpdate: each enabled camera hands the image it rendered (a blank screen-sized
		/// texture) and its destination (its target texture; null is the screen) to its scripts' OnRenderImage.</summary>
		internal static void RenderAll()
		{
			foreach (Camera camera in allCameras)
				foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (m == null || !b.enabled || !b.started) continue;
					try { m.Invoke(b, new object[] { new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Default), camera.targetTexture }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
		}

		float Tan { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float aspect = (float)pixelWidth / pixelHeight;
			var local = new Vector3((2 * p.x / pixelWidth - 1) * Tan * aspect, (2 * p.y / pixelHeight - 1) * Tan, 1);
			return new Ray(transform.position, transform.TransformDirection(local));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float aspect = (float)pixelWidth / pixelHeight;
			return new Vector3((l.x / (l.z * Tan * aspect) + 1) / 2 * pixelWidth, (l.y / (l.z * Tan) + 1) / 2 * pixelHeight, l.z);
		}
	}
}
