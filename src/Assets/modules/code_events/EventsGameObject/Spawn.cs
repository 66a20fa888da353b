/*
 * Spawns copies of a prefab when given a GameObject, usually the one that was collided with. The
 * number of copies is random. Each copy is placed inside the other object's collider bounds or at
 * a set point, and can then be parented, scaled or rotated.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using Assets.modules.code_events.Events;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject
{
    [AddComponentMenu("")]
    class Spawn : CodeEventGameObject
    {
        [SerializeField, NotNull]
        private GameObject toSpawn;

        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so counToSpawnFrom 1 and
        /// counToSpawnTo 3 give one or two copies. Equal bounds, such as the defaults of 1 and 1,
        /// give exactly one.
        /// </summary>
        [SerializeField]
        private int counToSpawnFrom = 1;
        [SerializeField]
        private int counToSpawnTo = 1;

        [SerializeField]
        private bool scaleSpawnedObject;
        [SerializeField]
        [Inspect("scaleObject")]
        private float scaleTo = 1;

        [SerializeField]
        private bool inheritRotation;

        [SerializeField]
        private bool inObject;

        [SerializeField]
        private bool inCollidingObject;

        [SerializeField]
        private bool parentCollidingObject;

        [SerializeField, Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
        [Inspect("inObjectCollider")]
        private Transform position;

        public override void onEvent(GameObject obj)
        {
            var spawnCount = UnityEngine.Random.Range(counToSpawnFrom, counToSpawnTo);
            for (var i = 0; i < spawnCount; i++)
            {
                // The position is computed again for every copy, so copies inside a collider each
                // get their own random point. Every copy starts with identity rotation.
                var go = Instantiate(toSpawn, targetPosition(obj), Quaternion.identity);
                if (inObject) go.transform.parent = gameObject.transform;
                // Both parenting flags may be set, and then the colliding object wins because it
                // is applied second. Parenting keeps each copy's world position.
                if (parentCollidingObject) go.transform.parent = obj.transform;
                if (scaleSpawnedObject) go.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
                // Rotation is copied from this spawner's transform, not from the colliding object.
                if (inheritRotation) go.transform.rotation = transform.rotation;
            }
        }

        /// <summary>
        /// A random point inside the colliding object's Collider2D is used only when
        /// inCollidingObject is set and that collider exists. Otherwise the position transform is
        /// used if assigned, and this object's pivot if not.
        /// </summary>
        private Vector3 targetPosition(GameObject obj)
        {
            if (inCollidingObject)
            {
                var collider = obj.GetComponent<Collider2D>();
                if (collider)
                {
                    return randomColliderBounds(collider);
                }
            }

            return position ? position.position : gameObject.transform.position;
        }

        /// <summary>
        /// Draws each axis uniformly within the world-space bounding box. For a rotated or
        /// non-rectangular collider, the point can lie inside the box but outside the shape.
        /// </summary>
        private static Vector3 randomColliderBounds(Collider2D col)
        {
            var bounds = col.bounds;

            return new Vector3(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
                UnityEngine.Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        /// <summary>
        /// scaleObject and inObjectCollider are referenced by name from the Inspect attributes on
        /// scaleTo and position.
        /// </summary>
        private bool scaleObject() => scaleSpawnedObject;
        private bool inObjectCollider() => !inCollidingObject;
    }
}
