namespace Shared.Records
{
    //Must implement this to be persistent.
    //The Copy member will be called before a persist operation,
    //so if any data should not be persisted then the Copy member
    //can just exclude that data so it won't be in the record when
    //it gets persisted.
    public interface IRecord
    {
        /// <summary>
        /// Copy is called before every persist. Any data left out of the returned record is not
        /// saved.
        /// </summary>
        IRecord Copy();
    }
}
