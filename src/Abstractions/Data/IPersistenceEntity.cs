namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data
{
    /// <summary>
    /// Marks a class that is stored through a repository.
    /// </summary>
    public interface IPersistenceEntity
    {
    }
}
