// Stand-in of the engine's Transform and RectTransform: a parent/child hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionField;
		internal Quaternion localRotationField = Quaternion.identity;
		internal Vector3 localScaleField = new Vector3(1, 1, 1);

		internal Transform Root
		{
			get { return parentField == null ? this : parentField.Root; }
		}

		// Finds a child (or grandchild, by "a/b" path) by name.
		internal Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.owner.name == part && !child.destroyed)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentField)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = owner.activeInHierarchy;
			if (parentField != null)
				parentField.children.Remove(this);
			parentField = parent;
			if (parent != null)
				parent.children.Add(this);
			if (worldPositionStays)
			{
				rotation = rot;
				position = pos;
				Vector3 parentScale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
				localScaleField = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			Engine.ActiveChanged(owner, was);
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Vector3 localPosition
		{
			get { return localPositionField; }
			set { localPositionField = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationField; }
			set { localRotationField = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleField; }
			set { localScaleField = value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
		}

		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
			set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRotationField : Quaternion.Normalize(parentField.rotation * localRotationField); }
			set { localRotationField = Quaternion.Normalize(parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value); }
		}

		internal Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return Quaternion.Rotate(rotation, new Vector3(0, 0, 1)); } }

		public Vector3 right { get { return Quaternion.Rotate(rotation, new Vector3(1, 0, 0)); } }

		public Vector3 up { get { return Quaternion.Rotate(rotation, new Vector3(0, 1, 0)); } }

		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + Quaternion.Rotate(rotation, Vector3.Scale(lossyScale, point));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Rotate(Quaternion.Inverse(rotation), position - this.position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		internal Vector3 TransformDirection(Vector3 direction)
		{
			return Quaternion.Rotate(rotation, direction);
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Rotate(Quaternion.Inverse(rotation), direction);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				localRotation = localRotationField * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + Quaternion.Rotate(q, position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 anchoredPositionField;
		internal Vector2 sizeDeltaField = new Vector2(100, 100);

		public Vector2 anchoredPosition
		{
			get { return anchoredPositionField; }
			// Here the x and y are copied straight into localPosition, so anchors, pivot and the
			// parent's size play no part. Unity places a RectTransform from its anchors and pivot,
			// and there localPosition matches anchoredPosition only when the anchor point lies on
			// the parent's pivot.
			set { anchoredPositionField = value; localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPositionField.x, anchoredPositionField.y, localPositionField.z); }
			set { anchoredPositionField = new Vector2(value.x, value.y); localPositionField = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaField; }
			set { sizeDeltaField = value; }
		}
	}
}
