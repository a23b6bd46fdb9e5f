using System.Collections.Generic;

/// <summary>
/// Reuses objects: CreateObj hands out a freed one when there is one, else makes a new one;
/// FreeObj puts one back after EnterFunc has reset it; Release runs DeleteFunc on every object
/// the pool has made and forgets them.
/// </summary>
public class ObjectPoolBase<T>
{
    public delegate T CreateFunc();
    public delegate void EnterFunc(T obj);
    public delegate void DeleteFunc(T obj);

    private CreateFunc m_create;
    private EnterFunc m_enter;
    private DeleteFunc m_delete;
    private Stack<T> m_free = new Stack<T>();
    private List<T> m_all = new List<T>();

    public ObjectPoolBase(CreateFunc create, EnterFunc enter, DeleteFunc delete)
    {
        m_create = create;
        m_enter = enter;
        m_delete = delete;
    }

    public T CreateObj()
    {
        if (m_free.Count > 0)
            return m_free.Pop();
        T obj = m_create();
        m_all.Add(obj);
        return obj;
    }

    public void FreeObj(T obj)
    {
        m_enter(obj);
        m_free.Push(obj);
    }

    public void Release()
    {
        for (int i = 0; i < m_all.Count; i++)
        {
            m_delete(m_all[i]);
        }
        m_all.Clear();
        m_free.Clear();
    }
}
