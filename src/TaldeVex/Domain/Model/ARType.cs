/*
 * Serializable AR kinds; UNKNOWN comes last at value one.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum ARType
    {
       VUPHORIA,
       UNKNOWN, 
    }
}
