// Plain stand-in for Unity's engine (Transform and RectTransform hierarchy), written for this project.
// Positions are translations only: a world position is the parent's world position plus the local one.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;

        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        internal Transform Root
        {
            get { return parentValue == null ? this : parentValue.Root; }
        }

        /// <summary>
        /// With worldPositionStays true, this stub keeps only the world position. Unity also
        /// changes the local rotation and scale so that the world rotation and scale stay the same.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, parentValue))
            {
                return;
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.position + localPositionValue; }
            set { localPositionValue = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentValue == null ? Vector3.one : parentValue.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Unlike Unity, whose Translate(Vector3) moves along the object's own rotated axes by
        /// default, this stub adds the vector straight to the world position.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public void SetAsLastSibling()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// AddComponent&lt;RectTransform&gt; swaps the object's Transform for a RectTransform in place.
        /// </summary>
        internal static RectTransform Replace(GameObject go)
        {
            Transform old = go.transform;
            var rect = new RectTransform();
            rect.gameObject = go;
            rect.parentValue = old.parentValue;
            rect.localPositionValue = old.localPositionValue;
            rect.localScale = old.localScale;
            rect.eulerAngles = old.eulerAngles;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
            {
                child.parentValue = rect;
            }
            if (old.parentValue != null)
            {
                List<Transform> siblings = old.parentValue.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
            old.destroyed = true;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Here anchoredPosition is only localPosition's x and y. Unity measures it from the
        /// anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }
    }
}
