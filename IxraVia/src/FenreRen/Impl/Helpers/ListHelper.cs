/*
 * Reflection helpers for filling a collection whose type is known only at runtime. GetListItemType
 * finds the element type. CreateContainer picks a list to fill and flags read-only targets.
 * ToArray copies a filled object list into an array of that element type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace FenreRen.Impl.Helpers
{
    internal static class ListHelper
    {
        private static readonly Type _IReadonlyGenericType = typeof(System.Collections.ObjectModel.ReadOnlyCollection<>);

        public static Type GetListItemType(Type enumerableType)
        {
            if (enumerableType.IsArray)
                return enumerableType.GetElementType();

            if (enumerableType.IsGenericType)
            {
                // Only the first type argument is taken, so a type such as Dictionary<K,V> yields
                // K.
                return enumerableType.GetGenericArguments()[0];
            }

            // There is a case where the items are stored as ArrayList
            return typeof(object);
        }

        public static Array ToArray(List<object> container, Type itemType)
        {
            var array = Array.CreateInstance(itemType, container.Count);
            // Array.Copy casts each item to itemType and throws if an item cannot be stored in
            // that array.
            Array.Copy(container.ToArray(), 0, array, 0, container.Count);
            return array;
        }

        public static IList CreateContainer(Type listType, Type listItemType, out bool isReadOnly)
        {
            isReadOnly = false;
            if (listType.IsArray)
                return new List<object>();

            if (listType.GetConstructor(BindingFlags.Instance | BindingFlags.Public,
                    null, new Type[0], null) != null)
                return (IList)Activator.CreateInstance(listType);

            // Comparing open generic definitions matches ReadOnlyCollection<T> itself, which has
            // no parameterless constructor and so falls through to here.
            if (_IReadonlyGenericType.IsAssignableFrom(listType.GetGenericTypeDefinition()))
            {
                isReadOnly = true;
                // The result is a mutable List<T> of the item type, and isReadOnly tells the
                // caller that the target type cannot be filled directly.
                return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(listItemType));
            }

            return new List<Object>();
        }
    }
}
