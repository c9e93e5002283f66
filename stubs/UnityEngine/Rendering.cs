// Stand-in of the engine's rendering: renderers, materials, textures, sprites, lights, the camera, particles and GUI elements; they hold values, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture : Object
	{
		internal Texture()
		{
		}
	}

	public class Texture2D : Texture
	{
		int widthField;
		int heightField;
		// RGB24 bytes, rows from the bottom up as the engine counts them; blank is black.
		byte[] rgb;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			widthField = width;
			heightField = height;
			rgb = new byte[width * height * 3];
		}

		// A blank placeholder texture.
		internal Texture2D(string name, int width = 4, int height = 4)
			: this(width, height, TextureFormat.RGB24, false)
		{
			this.name = name;
		}

		public int width { get { return widthField; } }

		public int height { get { return heightField; } }

		public void Apply()
		{
		}

		// Copies the source rectangle of the screen to destX, destY; the screen is blank, so black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, heightField); y++)
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, widthField); x++)
				{
					int i = (y * widthField + x) * 3;
					rgb[i] = rgb[i + 1] = rgb[i + 2] = 0;
				}
		}

		// The pixels as RGB24 bytes, rows from the bottom up.
		internal byte[] GetRawRGB()
		{
			return rgb;
		}

		// Replaces the pixels (and the size) with RGB24 bytes, rows from the bottom up.
		internal void SetRawRGB(int width, int height, byte[] pixels)
		{
			if (pixels.Length != width * height * 3)
				throw new ArgumentException("SetRawRGB: expected " + (width * height * 3) + " bytes, got " + pixels.Length);
			widthField = width;
			heightField = height;
			rgb = pixels;
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.rgb = (byte[])rgb.Clone();
			copy.name = name + "(Clone)";
			return copy;
		}
	}

	public sealed class Sprite : Object
	{
		internal Texture2D texture;
		internal Rect rect;
		internal Vector2 pivot;

		internal Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture ? texture.name : "" };
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		internal Material(string name)
		{
			this.name = name;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : default(Color);
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		// Floats, textures and their offsets and scales only tell the drawing, and nothing is drawn.
		public void SetFloat(string propertyName, float value)
		{
		}

		public void SetTexture(string propertyName, Texture texture)
		{
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
		}

		// A copy with its own values: Instantiate names it "(Clone)", a renderer's instance " (Instance)".
		internal Material Copy(string newName)
		{
			Material copy = (Material)base.CloneAsset();
			copy.name = newName;
			copy.colors = new Dictionary<string, Color>(colors);
			return copy;
		}

		internal override Object CloneAsset()
		{
			return Copy(name + "(Clone)");
		}
	}

	public sealed class RenderSettings : Object
	{
		RenderSettings()
		{
		}

		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);

		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1);

		public static Material skybox { get; set; }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		// The materials this renderer made its own copies of; readonly, so a clone starts with none.
		readonly HashSet<Material> instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);

		public bool enabled { get; set; } = true;

		// What the last frame's OnBecameVisible/OnBecameInvisible said.
		internal bool seenVisible;

		internal Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0)
					shared = new Material[1];
				shared[0] = value;
			}
		}

		internal Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first access makes this renderer's own copy of the shared material, as the engine does.
		public Material material
		{
			get { return Instance(0); }
			set { sharedMaterial = value; }
		}

		// A new array of this renderer's own copies; changing the array itself changes nothing until assigned back.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
					Instance(i);
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int index)
		{
			if (index >= shared.Length || !shared[index])
				return null;
			Material m = shared[index];
			if (!instances.Contains(m))
			{
				m = m.Copy(m.name + " (Instance)");
				instances.Add(m);
				shared[index] = m;
			}
			return m;
		}

		// Enabled, the object active, and its position inside the main camera's view.
		public bool isVisible
		{
			get
			{
				if (!enabled || destroyed || !gameObject.activeInHierarchy)
					return false;
				Camera cam = Camera.main;
				if (cam == null)
					return false;
				Vector3 v = cam.WorldToViewportPoint(transform.position);
				return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		internal Color startColor = Color.white;
		internal Color endColor = Color.white;
		Vector3[] positions = new Vector3[2];

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length)
				Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		internal float fieldOfView = 60;

		internal float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The enabled camera on an active object tagged "MainCamera".
		internal static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
						foreach (Camera cam in go.GetComponentsInternal<Camera>())
							if (cam.enabled)
								return cam;
				return null;
			}
		}

		// A plain perspective projection from the camera's position and rotation (scale ignored); z is the depth.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
			return new Vector3(
				0.5f + local.x / (local.z * tan * aspect * 2),
				0.5f + local.y / (local.z * tan * 2),
				local.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;

		public float emissionRate { get; set; } = 10;

		public float startLifetime { get; set; } = 5;

		internal bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		// How many particles Emit has made in all.
		internal int emittedTotal;

		public void Emit(int count)
		{
			emittedTotal += count;
		}
	}

	public class GUIElement : Behaviour
	{
		// Whether the screen point is on the element: a GUITexture at its pixelInset, shown or hidden (a pressed button
		// hides itself); a GUIText never.
		public bool HitTest(Vector3 screenPosition)
		{
			GUITexture t = this as GUITexture;
			return t != null && !destroyed && gameObject.activeInHierarchy
				&& t.pixelInset.Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }

		public Rect pixelInset { get; set; }
	}
}
