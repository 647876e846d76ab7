/*
 * Lists the kinds of value a JSON node can hold: string, number, object, array, boolean or null.
 */
using System;
using Boomlagoon.JSON;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    };
}
