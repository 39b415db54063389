/*
 * Serializable content kinds with explicit values zero to seven; NONE is seven, not the zero
 * default.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum ContentType
    {
        TEXT = 0,
        LINK = 1,
        IMAGE = 2,
        VIDEO = 3,
        SOUND = 4,
        COUPON = 5,
        COMPETITION = 6,
        NONE = 7
    }
}
