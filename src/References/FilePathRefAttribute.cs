/*
 * Property attribute for fields that carries a filter string given at declaration.
 */
using System;
using UnityEngine;

namespace ZalveTec.References
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FilePathRefAttribute : PropertyAttribute
    {
        public readonly string Filter;

        public FilePathRefAttribute(string filter)
        {
            Filter = filter;
        }
    }
}
