// Stand-in for the Unity engine's built-in components and assets (camera, text mesh, renderers, 2D colliders,
// audio, textures, sprites); written from the game's calls, it is not Unity. Nothing is drawn or heard: the
// speaker writes to the log.
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine {
	// An orthographic camera looking down its z axis onto a screen of Screen.width by Screen.height.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		/// <summary>
		/// This takes the first enabled camera on an active object and checks no tag, unlike Unity,
		/// which returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.all.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			var p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w) {
			var p = transform.position;
			return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }

		public Vector3 WorldToScreenPoint(Vector3 w) {
			var v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public Bounds bounds;
	}

	public class MeshRenderer : Renderer {}

	public class TrailRenderer : Renderer {
		/// <summary>
		/// Empty here, unlike Unity, whose Clear removes the trail's points.
		/// </summary>
		public void Clear() {}
	}

	public class Collider2D : Behaviour {
		internal bool live { get { return enabled && gameObject.activeInHierarchy && !destroyed; } }
	}

	// A box of size times the object's scale, centred on the object.
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		/// <summary>
		/// Rotation is ignored here, unlike Unity, whose box turns with its object.
		/// </summary>
		Vector2 half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }

		internal bool Contains(Vector2 p) {
			Vector2 c = transform.position;
			return Math.Abs(p.x - c.x) <= half.x && Math.Abs(p.y - c.y) <= half.y;
		}

		internal bool Overlaps(BoxCollider2D o) {
			Vector2 d = transform.position - o.transform.position;
			return Math.Abs(d.x) < half.x + o.half.x && Math.Abs(d.y) < half.y + o.half.y;
		}
	}

	public class AudioClip : Object {
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { Debug.Log("sound: " + clip.name); }
	}

	// Pixels are kept bottom row first, as in Unity.
	public class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			var block = new Color[blockWidth * blockHeight];
			for (int i = 0; i < block.Length; i++) {
				block[i] = pixels[(y + i / blockWidth) * width + x + i % blockWidth];
			}
			return block;
		}

		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() {}

		public byte[] EncodeToPNG() {
			var data = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++) {
				Color32 c = pixels[(height - 1 - i / width) * width + i % width];
				data[i * 4] = c.r;
				data[i * 4 + 1] = c.g;
				data[i * 4 + 2] = c.b;
				data[i * 4 + 3] = c.a;
			}
			using (var s = new MemoryStream()) {
				new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, s);
				return s.ToArray();
			}
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		/// <summary>
		/// The pivot is dropped in this stub, unlike Unity, whose sprite keeps it.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}
}
