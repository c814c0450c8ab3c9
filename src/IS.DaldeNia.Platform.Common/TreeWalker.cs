using System;
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.Common
{
    public static class TreeWalker
    {
        /// <summary>
        /// The root and every node below it, depth first.
        /// </summary>
        public static IEnumerable<T> Walk<T>(T root, Func<T, IEnumerable<T>> children)
        {
            yield return root;
            foreach (T child in children(root))
            {
                foreach (T node in Walk(child, children))
                {
                    yield return node;
                }
            }
        }
    }
}
