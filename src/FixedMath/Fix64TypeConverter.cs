/*
 * Lets the component-model type converter system turn Fix64 to and from string, float, double,
 * decimal, int and long. The Can methods report those six types, and the Convert methods map each
 * one through Fix64's explicit casts. Any other type goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FixedMath
{
    public class Fix64TypeConverter : TypeConverter
    {
        // Overrides the CanConvertFrom method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepts exactly the six types that ConvertFrom handles below.
            if (sourceType == typeof(string))
            {
                return true;
            }

            if (sourceType == typeof(float))
            {
                return true;
            }

            if (sourceType == typeof(double))
            {
                return true;
            }

            if (sourceType == typeof(decimal))
            {
                return true;
            }

            if (sourceType == typeof(int))
            {
                return true;
            }

            if (sourceType == typeof(long))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        // Overrides the ConvertFrom method of TypeConverter.
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Dispatch uses the runtime type of value, not a declared source type.
            Type sourceType = value.GetType();
            if (sourceType == typeof (string))
            {
                // Parsed with double.Parse under the current thread culture, not the culture
                // argument, then cast to Fix64. Precision is therefore limited to what a double
                // holds.
                return (Fix64) double.Parse((string) value);
            }

            if (sourceType == typeof (float))
            {
                return (Fix64)((float) value);
            }

            if (sourceType == typeof (double))
            {
                return (Fix64) ((double) value);
            }

            if (sourceType == typeof (decimal))
            {
                return (Fix64) ((decimal) value);
            }

            if (sourceType == typeof (int))
            {
                // An int is widened to long to use Fix64's long conversion.
                return (Fix64) ((long) (int) value);
            }

            if (sourceType == typeof (long))
            {
                return (Fix64) ((long) value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        // Overrides the CanConvertTo method of TypeConverter.
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            if (destinationType == typeof(float))
            {
                return true;
            }

            if (destinationType == typeof (double))
            {
                return true;
            }

            if (destinationType == typeof (decimal))
            {
                return true;
            }

            if (destinationType == typeof (int))
            {
                return true;
            }

            if (destinationType == typeof (long))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Unboxing requires value to be a boxed Fix64; any other object throws
            // InvalidCastException here.
            Fix64 fixValue = (Fix64) value;
            if (destinationType == typeof(string))
            {
                // Uses Fix64's own ToString, not the culture argument.
                return fixValue.ToString();
            }

            if (destinationType == typeof(float))
            {
                return (float) fixValue;
            }

            if (destinationType == typeof (double))
            {
                return (double) fixValue;
            }

            if (destinationType == typeof (decimal))
            {
                return (decimal) fixValue;
            }

            if (destinationType == typeof (int))
            {
                // Goes through long; in the default unchecked context the long-to-int cast keeps
                // only the low 32 bits.
                return (int) (long) fixValue;
            }

            if (destinationType == typeof (long))
            {
                return (long) fixValue;
            }

            // Any other destination type goes to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
