using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    /// <summary>
    /// One objective of the running level: the piece it collects and how many are collected.
    /// </summary>
    public class AnalizedObjective
    {
        public GameHandler.LevelObjective ObjectiveType;
        public PlayObject.PlayObjectType MainType;
        public PlayObject.PlayObjectColor SubType;
        public int TotalCount;
        public int CollectedCount;
        public Text CountText;

        public bool IsCompleted()
        {
            return CollectedCount >= TotalCount;
        }
    }

    /// <summary>
    /// The objectives of the running level and their counts.
    /// </summary>
    public class LevelObjectives : MonoBehaviour
    {
        public static LevelObjectives instance;

        public List<AnalizedObjective> AnalizedObjectives = new List<AnalizedObjective>();

        /// <summary>
        /// Copied under ObjectivesParent, one a row, to show each objective's count.
        /// </summary>
        public Text ObjectiveTextPrefab;
        public Transform ObjectivesParent;

        /// <summary>
        /// The piece each objective collects, in LevelObjective order.
        /// </summary>
        private static readonly PlayObject.PlayObjectType[] objectivePieces =
        {
            PlayObject.PlayObjectType.MissionKey,
            PlayObject.PlayObjectType.Normal,
            PlayObject.PlayObjectType.IceBlock,
            PlayObject.PlayObjectType.Box,
            PlayObject.PlayObjectType.Jelly,
            PlayObject.PlayObjectType.Ice
        };

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Takes the objectives that are on; CollectColor asks for TotalCount of each of the level's
        /// first TotalTypes colours.
        /// </summary>
        public void Create(List<ObjectiveData> objectives)
        {
            foreach (ObjectiveData data in objectives)
            {
                if (!data.IsOn)
                {
                    continue;
                }

                int types = data.ObjectiveType == GameHandler.LevelObjective.CollectColor ? data.TotalTypes : 1;
                for (int i = 0; i < types; i++)
                {
                    Text text = Instantiate(ObjectiveTextPrefab, ObjectivesParent);
                    text.transform.localPosition = new Vector3(0, -40 * AnalizedObjectives.Count, 0);
                    AnalizedObjectives.Add(new AnalizedObjective
                    {
                        ObjectiveType = data.ObjectiveType,
                        MainType = objectivePieces[(int)data.ObjectiveType],
                        SubType = (PlayObject.PlayObjectColor)i,
                        TotalCount = data.TotalCount,
                        CountText = text
                    });
                }
            }
        }

        /// <summary>
        /// One entry per MissionKey piece the board must place.
        /// </summary>
        public List<AnalizedObjective> GetObjectivesKeys()
        {
            List<AnalizedObjective> keys = new List<AnalizedObjective>();
            foreach (AnalizedObjective objective in AnalizedObjectives)
            {
                if (objective.ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    for (int i = 0; i < objective.TotalCount; i++)
                    {
                        keys.Add(objective);
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// Counts a collected piece (Jelly for a jelly layer) for the objectives still open.
        /// </summary>
        public void OnCollected(PlayObject.PlayObjectType type, PlayObject.PlayObjectColor color)
        {
            foreach (AnalizedObjective objective in AnalizedObjectives)
            {
                if (objective.MainType == type && (type != PlayObject.PlayObjectType.Normal || objective.SubType == color) && !objective.IsCompleted())
                {
                    objective.CollectedCount++;
                }
            }
        }

        /// <summary>
        /// Writes e.g. "CollectColor Red 5/10" or "BringDown 0/2".
        /// </summary>
        public void ShowCounts()
        {
            foreach (AnalizedObjective objective in AnalizedObjectives)
            {
                string color = objective.ObjectiveType == GameHandler.LevelObjective.CollectColor ? " " + objective.SubType : "";
                objective.CountText.text = objective.ObjectiveType + color + " " + objective.CollectedCount + "/" + objective.TotalCount;
            }
        }

        public bool IsAllCompleted()
        {
            return AnalizedObjectives.TrueForAll(objective => objective.IsCompleted());
        }
    }
}
