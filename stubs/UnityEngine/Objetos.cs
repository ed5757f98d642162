// Stand-in for Unity (UnityEngine): scene objects, components and behaviours, with no drawing and no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;

		/// <summary>
		/// Destroying a component does nothing here, and a GameObject and its children leave the
		/// scene at once; Unity destroys components too and delays the removal until the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject objeto = obj as GameObject;
			if (objeto == null) { return; }
			foreach (Transform filho in objeto.transform) { Destroy(filho.gameObject); }
			objeto.transform.SetParent(null);
			GameObject.todos.Remove(objeto);
		}
	}

	public class GameObject : Object
	{
		// a cena: todos os objetos vivos, na ordem em que foram criados
		public static readonly List<GameObject> todos = new List<GameObject>();
		private readonly List<Component> componentes = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			todos.Add(this);
		}

		public static GameObject Find(string name) { return todos.Find(o => o.activeSelf && o.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return todos.Where(o => o.activeSelf && o.tag == tag).ToArray(); }
		public void SetActive(bool value) { activeSelf = value; }

		/// <summary>
		/// No Awake or OnEnable is sent here, unlike Unity, which calls Awake during AddComponent
		/// on an active object.
		/// </summary>
		public Component AddComponent(Type tipo)
		{
			Component c = (Component)Activator.CreateInstance(tipo);
			c.gameObject = this;
			componentes.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type tipo) { return componentes.Find(tipo.IsInstanceOfType); }
		public T GetComponent<T>() { return componentes.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return componentes.OfType<T>().ToArray(); }

		// chama o método em cada script do objeto, como o motor faz
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
			{
				MethodInfo metodo = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				if (metodo != null) { metodo.Invoke(script, null); }
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> filhos = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// a posição e a rotação do pai somam-se às locais (sem escala)
		public Vector3 position
		{
			// Here the parent's rotation does not turn the local offset, unlike Unity.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Euler(value.eulerAngles - parent.rotation.eulerAngles); }
		}
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Transform Find(string n) { return filhos.Find(f => f.gameObject.name == n); }

		public void SetParent(Transform p)
		{
			Vector3 pos = position;
			if (parent != null) { parent.filhos.Remove(this); }
			parent = p;
			if (p != null) { p.filhos.Add(this); }
			position = pos;
		}

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.Euler(axis * angle); }
		public IEnumerator GetEnumerator() { return filhos.ToList().GetEnumerator(); }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				return GameObject.todos.Where(o => o.activeSelf && o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class MeshRenderer : Behaviour
	{
		public Material material = new Material(null);
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public PhysicMaterial material = new PhysicMaterial();
	}

	public class TerrainCollider : Collider { }

	public struct WheelHit
	{
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public float rpm;
		// o chão sob a roda, que a parte do motor define (nenhum por omissão)
		public Collider chao;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit { collider = chao };
			return chao != null;
		}
	}
}
