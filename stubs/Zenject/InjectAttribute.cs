// Stand-in for Zenject.InjectAttribute (Zenject library; not this program's code).
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }
}
