/*
 * Two selection styles, Default and None, valued 0 and 1.
 */
using Prism.Mvvm;
using Microsoft.EntityFrameworkCore;
using System.Runtime.CompilerServices;

namespace DorraNor.Controls
{
    public enum SelectionStyle { Default, None };
}
