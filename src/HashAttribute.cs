/*
 * Field-only attribute that stores a name at construction and returns it through stringField for
 * an editor drawer to use.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class HashAttribute : PropertyAttribute
{
    private string m_stringField;

    public HashAttribute(string stringField)
    {
        m_stringField = stringField;
    }

    public string stringField
    {
        get
        {
            return m_stringField;
        }
    }
}
