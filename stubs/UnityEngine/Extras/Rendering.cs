// Stand-in for Unity's rendering types: UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer,
// ParticleSystemRenderer, MeshFilter, Mesh, BoneWeight, Material, Texture, Texture2D and ParticleSystem.
// Nothing is drawn: these hold the state the game reads and writes (materials, textures, mesh arrays,
// whether a particle system is playing). State lives in [SerializeField] fields so Instantiate copies it.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool rendererEnabled = true;
		[SerializeField] private Material rendererMaterial;

		public bool enabled
		{
			get { return rendererEnabled; }
			set { rendererEnabled = value; }
		}

		public Material material
		{
			get { return rendererMaterial; }
			set { rendererMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Transform[] boneTransforms = new Transform[0];
		[SerializeField] private Mesh mesh;

		public Transform[] bones
		{
			get { return boneTransforms; }
			set { boneTransforms = value ?? new Transform[0]; }
		}

		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}
	}

	/// <summary>The renderer companion of a ParticleSystem (what particleSystem.renderer answers).</summary>
	public class ParticleSystemRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh filterMesh;

		/// <summary>Like Unity, reading an empty filter gives it a new empty mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (filterMesh == null)
				{
					filterMesh = new Mesh();
				}
				return filterMesh;
			}
			set { filterMesh = value; }
		}
	}

	public sealed class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private Vector3[] meshNormals = new Vector3[0];
		private Vector2[] meshUv = new Vector2[0];
		private int[] meshTriangles = new int[0];
		private BoneWeight[] meshBoneWeights = new BoneWeight[0];
		private Matrix4x4[] meshBindposes = new Matrix4x4[0];

		public Mesh()
		{
		}

		// Like Unity, the arrays are copied in and out, so changing a returned array leaves the mesh alone.
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])meshNormals.Clone(); }
			set { meshNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])meshUv.Clone(); }
			set { meshUv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		/// <summary>Every index must point at an existing vertex; otherwise, as in Unity, an error is logged and nothing changes.</summary>
		public int[] triangles
		{
			get { return (int[])meshTriangles.Clone(); }
			set
			{
				int[] list = value == null ? new int[0] : (int[])value.Clone();
				foreach (int index in list)
				{
					if (index < 0 || index >= meshVertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				}
				meshTriangles = list;
			}
		}

		public BoneWeight[] boneWeights
		{
			get { return (BoneWeight[])meshBoneWeights.Clone(); }
			set { meshBoneWeights = value == null ? new BoneWeight[0] : (BoneWeight[])value.Clone(); }
		}

		public Matrix4x4[] bindposes
		{
			get { return (Matrix4x4[])meshBindposes.Clone(); }
			set { meshBindposes = value == null ? new Matrix4x4[0] : (Matrix4x4[])value.Clone(); }
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public float weight0 { get; set; }
	}

	public class Material : Object
	{
		[SerializeField] private Texture texture;

		/// <summary>A plain material (a scene builder's stand-in for one made in the editor).</summary>
		public Material()
		{
		}

		/// <summary>A copy of source with the same name and texture.</summary>
		public Material(Material source)
		{
			if (!ReferenceEquals(source, null))
			{
				name = source.name;
				texture = source.texture;
			}
		}

		public Texture mainTexture
		{
			get { return texture; }
			set { texture = value; }
		}
	}

	public class Texture : Object
	{
		private int textureWidth;
		private int textureHeight;

		public virtual int width
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}

		public virtual int height
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}
	}

	/// <summary>A blank texture of a size; built from downloaded bytes it takes a PNG's size (else 8x8, like Unity's error texture).</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		internal static Texture2D FromBytes(byte[] data)
		{
			// PNG: 8-byte signature, then the IHDR chunk with big-endian width and height at 16 and 20.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return new Texture2D(w, h);
			}
			return new Texture2D(8, 8);
		}
	}

	/// <summary>
	/// Plays for duration seconds of game time (Time.time) unless it loops, then counts as stopped.
	/// Its renderer companion (a ParticleSystemRenderer) is added on first need.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float playDuration = 1f;
		[SerializeField] private bool playLoop;
		private bool playing;
		private float playStart;

		/// <summary>Seconds one play lasts (a scene builder may set it).</summary>
		public float duration
		{
			get { return playDuration; }
			set { playDuration = value; }
		}

		public bool loop
		{
			get { return playLoop; }
			set { playLoop = value; }
		}

		public bool isPlaying
		{
			get { return playing && (playLoop || Time.time - playStart < playDuration); }
		}

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		/// <summary>Hides Component.renderer so that particleSystem.renderer always finds a renderer.</summary>
		public new Renderer renderer
		{
			get { return Companion(); }
		}

		public void Play()
		{
			Companion();
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		private Renderer Companion()
		{
			GameObject go = gameObject;
			if (go == null)
			{
				return null;
			}
			Renderer found = go.GetComponent<Renderer>();
			if (found == null)
			{
				found = go.AddComponent<ParticleSystemRenderer>();
			}
			return found;
		}
	}
}
