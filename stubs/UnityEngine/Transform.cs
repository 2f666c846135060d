// A stand-in for the Unity engine: transforms with a parent chain. Rotations are about z only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		internal Transform()
		{
		}

		/// <summary>
		/// Setting the parent keeps the world position, worked out only through the transforms between
		/// the old parent and the new one, so that a move to the parent's parent, or back, adds no rounding.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Transform common = value;
				while (common != null && !IsChildOf(common))
					common = common.parent;
				Vector3 point = localPosition;
				for (Transform t = parentTransform; t != common; t = t.parent)
					point = t.localPosition + t.localRotation * Scale(t.localScale, point);
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				localPosition = value == common ? point : value.InverseTransformPoint(point, common);
			}
		}

		private bool IsChildOf(Transform ancestor)
		{
			for (Transform t = parentTransform; t != null; t = t.parent)
				if (t == ancestor)
					return true;
			return false;
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string childName)
		{
			foreach (Transform child in children)
				if (child.gameObject.name == childName)
					return child;
			return null;
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set
			{
				// A position the transform already has changes nothing: no rounding on the way back.
				if (value != position)
					localPosition = parent == null ? value : parent.InverseTransformPoint(value, null);
			}
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Scale(parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Scale(localScale, point);
			return parent == null ? p : parent.TransformPoint(p);
		}

		/// <summary>A point in the space of an ancestor (null: the world) into this transform's space.</summary>
		private Vector3 InverseTransformPoint(Vector3 point, Transform ancestor)
		{
			Vector3 p = parent == ancestor ? point : parent.InverseTransformPoint(point, ancestor);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
		}

		private static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>The local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
