/*
 * Exposes the ring's BoxCollider, fetched once and cached, so callers can switch it off.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
    BoxCollider m_CachedBoxCollider;

    public BoxCollider CachedBoxCollider { get { return m_CachedBoxCollider ?? (m_CachedBoxCollider = GetComponent<BoxCollider>()); } }

    public void DisableCollider()
    {
        CachedBoxCollider.enabled = false;
    }
}
