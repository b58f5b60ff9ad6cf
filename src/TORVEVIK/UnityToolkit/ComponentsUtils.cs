/*
 * Extension methods that fill a caller-held field with a component found on, under or above the
 * given component. Each one searches only while the field is still empty and reports whether the
 * field ends up set.
 */
using System;
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    public static class ComponentsUtils
    {
        public static bool GetRequiredComponentInChildren<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind)
        {
            if (componentToFind != null) { return true; }
            componentToFind = parent.GetComponentInChildren<ComponentToFind>();
            return componentToFind != null;
        }

        public static bool GetRequiredComponentInParent<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind)
        {
            if (componentToFind != null) { return true; }
            componentToFind = parent.GetComponentInParent<ComponentToFind>();
            return componentToFind != null;
        }

        public static bool GetRequiredComponent<ComponentToFind>(this Component parent, ref ComponentToFind componentToFind)
        {
            // For a generic type, the != test only compares references, so it misses a Unity
            // object that has been destroyed. Equals(null) on a destroyed UnityEngine.Object
            // returns true, so a stale reference like that also triggers a new search.
            if (componentToFind != null && componentToFind.Equals(null) == false) { return true; }
            // With no ref argument, this call resolves to the one-parameter overload below, which
            // is a plain GetComponent on the same object.
            componentToFind = parent.GetRequiredComponent<ComponentToFind>();
            return componentToFind != null;
        }

        public static ComponentToFind GetRequiredComponent<ComponentToFind>(this Component parent)
        {
            return parent.GetComponent<ComponentToFind>();
        }
    }
}
