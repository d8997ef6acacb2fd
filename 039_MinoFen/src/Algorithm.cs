/*
 * Flattens a tree into a lazy depth-first, pre-order sequence, each item before its descendants;
 * the two overloads recurse through each other.
 */
using System;
using System.Collections.Generic;

namespace MinoFen {
    public static class Algorithm {
        public static IEnumerable<T> Flatten<T>(T item, Func<T, IEnumerable<T>> getChildren) {
            if(item == null) yield break;
            yield return item;
            // Calls the sequence overload, which flattens each child in turn.
            foreach (var e in Flatten(getChildren(item), getChildren)) {
                yield return e;
            }
        }

        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren) {
            foreach (var e in items) {
                foreach (var i in Flatten(e, getChildren)) {
                    yield return i;
                }
            }
        }
    }
}
