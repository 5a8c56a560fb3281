namespace BlockBlast
{
    /// <summary>
    /// One board cell as the level holds it; MainPlayObject is the editor's cell code.
    /// </summary>
    [System.Serializable]
    public class TileData
    {
        public int X;
        public int Y;
        public bool Exist;
        public PlayObject.PlayObjectType MainPlayObject = PlayObject.PlayObjectType.Normal;
    }
}
