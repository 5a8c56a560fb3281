namespace BlockBlast
{
    /// <summary>
    /// One objective as the level file saves it.
    /// </summary>
    public class ObjectiveData
    {
        public bool IsOn;
        public GameHandler.LevelObjective ObjectiveType;
        public PlayObject.PlayObjectType mainType;
        public PlayObject.PlayObjectColor subType;
        public int TotalCount;
        public int TotalTypes;
    }
}
