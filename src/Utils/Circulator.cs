/*
 * Generic class that keeps its elements of type T in a private list.
 */
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    public class Circulator<T>
    {
        private List<T> elements;
    }
}
