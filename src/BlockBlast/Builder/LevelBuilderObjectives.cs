using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    /// <summary>
    /// Holds the level's objective list and copies it to and from the editor fields. Each objective
    /// type appears at most once, because each is found and reused before a new one is added.
    /// </summary>
    public class LevelBuilderObjectives : MonoBehaviour
    {

        public static LevelBuilderObjectives instance;

        public InputField BringDownTypesInput;
        public InputField BringDownTypesCount;
        public InputField CollectColorTypesInput;
        public InputField CollectColorTypesCount;
        public Toggle DestroyIceToggle;
        public InputField DestroyBoxInput;

        public List<ObjectiveData> ObjectivesDataList = new List<ObjectiveData>();

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Rebuilds every objective from the UI. int.Parse throws on an empty or non-numeric field,
        /// so all inputs must hold whole numbers.
        /// </summary>
        public void SyncFromUi()
        {
            var bringDownTypesCount = int.Parse(BringDownTypesInput.text);
            var bringDownCount = int.Parse(BringDownTypesCount.text);
            ObjectiveData objectiveToSearch = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    objectiveToSearch = ObjectivesDataList[i];
                    break;
                }
            }

            if (objectiveToSearch == null)
            {
                objectiveToSearch = new ObjectiveData();
                ObjectivesDataList.Add(objectiveToSearch);
            }

            objectiveToSearch.ObjectiveType = GameHandler.LevelObjective.BringDown;
            objectiveToSearch.TotalTypes = bringDownTypesCount;
            objectiveToSearch.TotalCount = bringDownCount;
            // An objective is active only when both the type count and the total are positive.
            objectiveToSearch.IsOn = bringDownTypesCount > 0 && bringDownCount > 0;

            var collectColorTypesCount = int.Parse(CollectColorTypesInput.text);
            var collectColorCount = int.Parse(CollectColorTypesCount.text);
            ObjectiveData objectiveToSearch1 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    objectiveToSearch1 = ObjectivesDataList[i];
                    break;
                }
            }

            if (objectiveToSearch1 == null)
            {
                objectiveToSearch1 = new ObjectiveData();
                ObjectivesDataList.Add(objectiveToSearch1);
            }

            objectiveToSearch1.ObjectiveType = GameHandler.LevelObjective.CollectColor;
            objectiveToSearch1.TotalTypes = collectColorTypesCount;
            objectiveToSearch1.TotalCount = collectColorCount;
            objectiveToSearch1.IsOn = collectColorTypesCount > 0 && collectColorCount > 0;

            ObjectiveData objectiveToSearch2 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    objectiveToSearch2 = ObjectivesDataList[i];
                    break;
                }
            }

            if (objectiveToSearch2 == null)
            {
                objectiveToSearch2 = new ObjectiveData();
                ObjectivesDataList.Add(objectiveToSearch2);
            }

            objectiveToSearch2.ObjectiveType = GameHandler.LevelObjective.CollectIce;
            objectiveToSearch2.IsOn = DestroyIceToggle.isOn;
            objectiveToSearch2.TotalCount = 0;
            if (objectiveToSearch2.IsOn)
            {
                // The ice total is taken from the board, counting cells with MainType 8, not typed
                // in.
                int countIceBlocks = 0;
                for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
                {
                    if (LevelBuilderHandler.instance.AllCells[i].MainType == 8)
                    {
                        countIceBlocks++;
                    }
                }
                objectiveToSearch2.TotalCount = countIceBlocks;
            }

            // Ice turned on with no ice cells on the board is saved as off.
            objectiveToSearch2.IsOn = objectiveToSearch2.IsOn ? objectiveToSearch2.TotalCount > 0 : false;

            var collectBoxCount = int.Parse(DestroyBoxInput.text);
            ObjectiveData objectiveToSearch3 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    objectiveToSearch3 = ObjectivesDataList[i];
                    break;
                }
            }

            if (objectiveToSearch3 == null)
            {
                objectiveToSearch3 = new ObjectiveData();
                ObjectivesDataList.Add(objectiveToSearch3);
            }

            objectiveToSearch3.ObjectiveType = GameHandler.LevelObjective.CollectBox;
            objectiveToSearch3.TotalCount = collectBoxCount;
            objectiveToSearch3.IsOn = collectBoxCount > 0;

            ObjectiveData objectiveToSearch4 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    objectiveToSearch4 = ObjectivesDataList[i];
                    break;
                }
            }

            if (objectiveToSearch4 == null)
            {
                objectiveToSearch4 = new ObjectiveData();
                ObjectivesDataList.Add(objectiveToSearch4);
            }

            objectiveToSearch4.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
            // Jelly has no UI field; it counts MainType 9 cells and is on whenever any exist.
            objectiveToSearch4.TotalCount = 0;
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == 9)
                {
                    objectiveToSearch4.TotalCount++;
                }
            }
            objectiveToSearch4.IsOn = objectiveToSearch4.TotalCount > 0;
        }

        /// <summary>
        /// Jelly is not written back, because it is always derived from the board.
        /// </summary>
        public void SyncUiFromList()
        {
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    BringDownTypesInput.text = ObjectivesDataList[i].TotalTypes.ToString();
                    BringDownTypesCount.text = ObjectivesDataList[i].TotalCount.ToString();
                }

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    CollectColorTypesInput.text = ObjectivesDataList[i].TotalTypes.ToString();
                    CollectColorTypesCount.text = ObjectivesDataList[i].TotalCount.ToString();
                }

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    DestroyIceToggle.isOn = ObjectivesDataList[i].IsOn;
                }

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    DestroyBoxInput.text = ObjectivesDataList[i].TotalCount.ToString();
                }
            }
        }
    }
}
