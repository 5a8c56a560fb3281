using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Prefabs and sprites of the bubble game, and a pool of their copies.
    /// </summary>
    public class ReferanceHandler : MonoBehaviour
    {
        public static ReferanceHandler instance;

        public GameObject BallPrefab;
        /// <summary>
        /// One sprite per Ball.BallType from 1: index = type - 1.
        /// </summary>
        public Sprite[] BallSprites;
        public Sprite BallBomb;
        public Sprite BallFireball;
        public GameObject FireballTrail;
        public GameObject BombTrail;

        Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// A copy of prefab that is not in use (inactive), or a new one.
        /// </summary>
        public static GameObject Get(GameObject prefab)
        {
            List<GameObject> copies;
            if (!instance.pool.TryGetValue(prefab, out copies))
            {
                copies = new List<GameObject>();
                instance.pool.Add(prefab, copies);
            }
            foreach (GameObject copy in copies)
            {
                if (copy != null && !copy.activeSelf)
                    return copy;
            }
            GameObject created = Instantiate(prefab);
            copies.Add(created);
            return created;
        }
    }
}
