/*
 * A generic list type that adds no members of its own to List<T>.
 */
using System.Collections.Generic;

namespace Quatevia.ENCC.AramisBase.Common
{
    public class QuateviaList<T> : List<T>
    {
    }
}
