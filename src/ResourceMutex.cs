/*
 * Tracks locked resource names in a set: try_lock succeeds only for a name not already held, and
 * the coroutine retries it once per frame until it succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 资源加/解锁机制，同一个资源在被锁的情况下，不允许其它进程加锁！

public class ResourceMutex
{

    private HashSet<string> locked_set_ = new HashSet<string>();

    public bool is_locked(string _res)
    {
        return locked_set_.Contains(_res);
    }

    public bool try_lock(string _res)
    {
        if (locked_set_.Contains(_res))
        {
            return false;
        }
        else
        {
            locked_set_.Add(_res);
            return true;
        }

    }

    public IEnumerator try_lock_croutine(string _res)
    {
        while (!try_lock(_res))
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public void unlock(string _res)
    {
        // Unlocking a name that is not held does nothing.
        locked_set_.Remove(_res);
    }

}
