/*
 * Pops until a popped item passes the predicate or the stack empties, and returns the last popped
 * item.
 */
using System.Collections;
using System.Collections.Generic;
using CalvaVan;
using System;
using System.Linq;

namespace CalvaVan.Utils
{
    public static class StackExtensions
    {
        public static T PopUntil<T>(this Stack<T> stack, Func<T, bool> predicate)
        {
            // The predicate first sees default(T), so if default passes, nothing is popped.
            // Example: top-down 3, 7, 9 with x > 5 pops 3 and 7, returns 7 and leaves 9.
            var actionResult = default(T);
            while (!predicate(actionResult) && stack.Any()) actionResult = stack.Pop();
            return actionResult;
        }
    }
}
