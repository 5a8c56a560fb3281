/*
 * Converts between the objectives panel and ObjectivesDataList. SyncFromUi finds or creates one
 * entry each for BringDown, CollectColor, CollectIce, CollectBox and CollectJelly. It fills their
 * totals from the input fields, or for ice and jelly by counting matching cells in
 * LevelBuilderHandler.instance.AllCells. Each entry is marked on only when its totals are
 * positive. SyncUiFromList writes entries back into the four objectives that have controls. Each
 * sync reuses the first existing entry of a type, so repeated syncs neither duplicate entries nor
 * reorder them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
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

        public void SyncFromUi()
        {
            // int.Parse throws on empty or non-numeric text. Later fields are parsed only after
            // earlier entries have been updated, so a bad later field leaves the earlier
            // objectives changed.
            var bringDownTypesCount = int.Parse(BringDownTypesInput.text);
            var bringDownCount = int.Parse(BringDownTypesCount.text);
            ObjectiveData bringDownObjective = null;
            // Takes the first entry of the type. Any later duplicates are left untouched.
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    bringDownObjective = ObjectivesDataList[i];
                    break;
                }
            }

            if (bringDownObjective == null)
            {
                bringDownObjective = new ObjectiveData();
                ObjectivesDataList.Add(bringDownObjective);
            }

            bringDownObjective.ObjectiveType = GameHandler.LevelObjective.BringDown;
            bringDownObjective.TotalTypes = bringDownTypesCount;
            bringDownObjective.TotalCount = bringDownCount;
            // Both totals must be positive. For example, 2 types with a count of 0 is stored but
            // stays off.
            bringDownObjective.IsOn = bringDownTypesCount > 0 && bringDownCount > 0;

            var collectColorTypesCount = int.Parse(CollectColorTypesInput.text);
            var collectColorCount = int.Parse(CollectColorTypesCount.text);
            ObjectiveData collectColorObjective = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    collectColorObjective = ObjectivesDataList[i];
                    break;
                }
            }

            if (collectColorObjective == null)
            {
                collectColorObjective = new ObjectiveData();
                ObjectivesDataList.Add(collectColorObjective);
            }

            collectColorObjective.ObjectiveType = GameHandler.LevelObjective.CollectColor;
            collectColorObjective.TotalTypes = collectColorTypesCount;
            collectColorObjective.TotalCount = collectColorCount;
            collectColorObjective.IsOn = collectColorTypesCount > 0 && collectColorCount > 0;

            ObjectiveData collectIceObjective = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    collectIceObjective = ObjectivesDataList[i];
                    break;
                }
            }

            if (collectIceObjective == null)
            {
                collectIceObjective = new ObjectiveData();
                ObjectivesDataList.Add(collectIceObjective);
            }

            collectIceObjective.ObjectiveType = GameHandler.LevelObjective.CollectIce;
            collectIceObjective.IsOn = DestroyIceToggle.isOn;
            collectIceObjective.TotalCount = 0;
            if (collectIceObjective.IsOn)
            {
                // The ice total is taken from the board, counting IceBlock cells, not typed
                // in.
                int countIceBlocks = 0;
                for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
                {
                    // Cells store MainType as an int, so the enum is cast to match.
                    if (LevelBuilderHandler.instance.AllCells[i].MainType == (int)PlayObject.PlayObjectType.IceBlock)
                    {
                        countIceBlocks++;
                    }
                }
                collectIceObjective.TotalCount = countIceBlocks;
            }

            // A ticked toggle with no ice cells on the board still turns the objective off.
            collectIceObjective.IsOn = collectIceObjective.IsOn ? collectIceObjective.TotalCount > 0 : false;

            var collectBoxCount = int.Parse(DestroyBoxInput.text);
            ObjectiveData collectBoxObjective = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    collectBoxObjective = ObjectivesDataList[i];
                    break;
                }
            }

            if (collectBoxObjective == null)
            {
                collectBoxObjective = new ObjectiveData();
                ObjectivesDataList.Add(collectBoxObjective);
            }

            collectBoxObjective.ObjectiveType = GameHandler.LevelObjective.CollectBox;
            collectBoxObjective.TotalCount = collectBoxCount;
            // Only TotalCount is set for the box objective. TotalTypes keeps whatever the entry
            // already held.
            collectBoxObjective.IsOn = collectBoxCount > 0;

            ObjectiveData collectJellyObjective = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    collectJellyObjective = ObjectivesDataList[i];
                    break;
                }
            }

            if (collectJellyObjective == null)
            {
                collectJellyObjective = new ObjectiveData();
                ObjectivesDataList.Add(collectJellyObjective);
            }

            collectJellyObjective.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
            // Jelly has no UI field; it counts Jelly cells and is on whenever any exist.
            collectJellyObjective.TotalCount = 0;
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == (int)PlayObject.PlayObjectType.Jelly)
                {
                    collectJellyObjective.TotalCount++;
                }
            }
            collectJellyObjective.IsOn = collectJellyObjective.TotalCount > 0;
        }

        public void SyncUiFromList()
        {
            // The loop does not stop at the first match. If two entries share a type, the last
            // one's values end up in the fields.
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
                    // Ice restores only IsOn. After SyncFromUi that is false whenever the board
                    // has no ice, so a round trip can untick the toggle.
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
