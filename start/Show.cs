// The start's `show`: prints the active object tree as a person would see the screen here:
// names, screen positions, label texts, sprite names, alpha, rotation and scale, and which components (behaviours,
// colliders, renderers) are on or off.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Start
{
	public static class Show
	{
		/// <summary>
		/// Prints a header line with the scene, frame and time scale, then prints each chosen root
		/// and its subtree depth first. The root is either the one object GameObject.Find returns
		/// for the name, which only finds active objects, or every parentless scene object.
		/// </summary>
		public static void Print(TextWriter output, string name)
		{
			output.WriteLine("scene " + Application.loadedLevelName + ", frame " + EngineHost.frameCount + ", timeScale " + Time.timeScale);
			IEnumerable<GameObject> roots;
			if (name != null)
			{
				GameObject go = GameObject.Find(name);
				if (go == null)
				{
					output.WriteLine("(no active object named " + name + ")");
					return;
				}
				roots = new[] { go };
			}
			else
			{
				// Destroyed (null) entries are dropped, and only objects without a parent are
				// taken, since children are printed under their parents.
				roots = EngineHost.SceneObjects.Where(g => g != null && g.transform.parent == null).ToList();
			}
			foreach (GameObject go in roots)
			{
				Print(output, go, 0);
			}
		}

		private static void Print(TextWriter output, GameObject go, int depth)
		{
			// An inactive object hides its whole subtree, because children are only reached
			// through this recursion; each level is indented by two more spaces.
			if (!go.activeSelf)
			{
				return;
			}
			output.WriteLine(new string(' ', depth * 2) + Describe(go));
			for (int i = 0; i < go.transform.childCount; i++)
			{
				Print(output, go.transform.GetChild(i).gameObject, depth + 1);
			}
		}

		public static string Describe(GameObject go)
		{
			var sb = new StringBuilder(go.name);
			// When Kit.CameraOf finds a camera, the position is converted to screen pixels;
			// otherwise the world position is printed as it is.
			Camera cam = Kit.CameraOf(go);
			Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
			sb.Append(" " + Pixels(p));
			Vector3 s = go.transform.localScale;
			// Scale is only shown when x or y is not exactly 1, e.g. a slot scaled (80,80,1)
			// prints "scale=80,80"; z is never shown.
			if (s.x != 1f || s.y != 1f)
			{
				sb.Append(" scale=" + F(s.x) + "," + F(s.y));
			}
			float angle = go.transform.localEulerAngles.z;
			if (System.Math.Abs(angle) > 0.01f)
			{
				sb.Append(" angle=" + F(angle));
			}
			var names = new List<string>();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null || c is Transform)
				{
					continue;
				}
				string componentName = c.GetType().Name;
				Behaviour b = c as Behaviour;
				Collider collider = c as Collider;
				Renderer renderer = c as Renderer;
				// Only a disabled Behaviour, Collider or Renderer gets the "(off)" mark; other
				// component kinds never do.
				if ((b != null && !b.enabled) || (collider != null && !collider.enabled) || (renderer != null && !renderer.enabled))
				{
					componentName += "(off)";
				}
				names.Add(componentName);
				UILabel label = c as UILabel;
				if (label != null)
				{
					sb.Append(" text=\"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
				}
				UISprite sprite = c as UISprite;
				if (sprite != null)
				{
					sb.Append(" sprite=" + sprite.spriteName);
					if (sprite.fillAmount < 1f)
					{
						sb.Append(" fill=" + F(sprite.fillAmount));
					}
				}
				UIWidget widget = c as UIWidget;
				// Widget alpha is shown only when it is more than 0.001 away from 1, so values
				// above 1 also show; panel alpha is shown always.
				if (widget != null && System.Math.Abs(widget.alpha - 1f) > 0.001f)
				{
					sb.Append(" alpha=" + F(widget.alpha));
				}
				UIPanel panel = c as UIPanel;
				if (panel != null)
				{
					sb.Append(" alpha=" + F(panel.alpha));
				}
				UIInput input = c as UIInput;
				if (input != null)
				{
					sb.Append(" input=\"" + input.text + "\"");
				}
				SkinnedMeshRenderer skin = c as SkinnedMeshRenderer;
				if (skin != null && skin.sharedMesh != null)
				{
					sb.Append(" vertices=" + skin.sharedMesh.vertices.Length + " bones=" + skin.bones.Length);
				}
				AudioSource audio = c as AudioSource;
				if (audio != null && audio.isPlaying)
				{
					sb.Append(" playing");
				}
			}
			if (names.Count > 0)
			{
				sb.Append(" [" + string.Join(", ", names) + "]");
			}
			return sb.ToString();
		}

		/// <summary>
		/// A screen point as "(x,y)" in whole pixels.
		/// </summary>
		public static string Pixels(Vector3 p)
		{
			// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
			return "(" + (int)System.Math.Round(p.x) + "," + (int)System.Math.Round(p.y) + ")";
		}

		private static string F(float v)
		{
			// Prints up to two decimals with trailing zeros dropped and a dot as separator in any
			// culture, e.g. 0.5 gives "0.5" and 1 gives "1".
			return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
