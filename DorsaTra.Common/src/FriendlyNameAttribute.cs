/*
 * Attribute carrying a display name; its constructor is internal, so only this assembly can apply
 * it.
 */
using System;

namespace DorsaTra.Common
{
    public class FriendlyNameAttribute : Attribute
    {
        internal FriendlyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
