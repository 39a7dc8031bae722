namespace Nova
{
    /// <summary>
    /// What a load hands back: the loaded object and the id to release it by.
    /// </summary>
    public class LoadData
    {
        public int loaderId;
        public object assets;
    }
}
