namespace com.fenvito.blackbox.Framework.Data.Keepers
{
    /// <summary>
    /// Reads and writes one saved object of type T.
    /// </summary>
    public interface IDataKeeper<T> where T : class
    {
        T Load();

        void Save(T properties);
    }
}
