/*
 * Presents a list of TEfCore entities as a list of their base type TClass, passing indexed reads,
 * writes, inserts and removals straight to the wrapped list, which the base adapter also receives.
 */
namespace RENVOLOR.Persistence;

public class ListAdapter<TClass, TEfCore> : CollectionAdapter<TClass, TEfCore>, IList<TClass>
    where TClass : class
    where TEfCore : TClass
{
    private readonly IList<TEfCore> m_list;

    public ListAdapter(IList<TEfCore> rawList) : base(rawList)
    {
        m_list = rawList;
    }

    public TClass this[int index]
    {
        get => m_list[index];
        // Writes and inserts cast to TEfCore, so a TClass that is not a TEfCore throws
        // InvalidCastException.
        set => m_list[index] = (TEfCore)value;
    }

    public int IndexOf(TClass item)
    {
        return m_list.IndexOf((TEfCore)item);
    }

    public void Insert(int index, TClass item)
    {
        m_list.Insert(index, (TEfCore)item);
    }

    public void RemoveAt(int index)
    {
        m_list.RemoveAt(index);
    }
}
