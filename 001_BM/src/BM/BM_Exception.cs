/*
 * Abstract exception base with a protected parameterless constructor, so derived exceptions can be
 * caught as one type.
 */
using System;

namespace BM
{
    abstract class BM_Exception : Exception
    {
        protected BM_Exception()
        {

        }
    }
}
