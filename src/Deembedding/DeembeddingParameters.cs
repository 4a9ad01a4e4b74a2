using NationalInstruments.Core;
using System;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// Immutable data structure that contains de-embedding parameters about one specific Table.
    /// </summary>
    public struct DeembeddingParameters : IEquatable<DeembeddingParameters>
    {
        /// <summary>Initializes an instance.</summary>
        /// <param name="s2pFilePath">S2P File Path.</param> 
        /// <param name="port">Port</param> 
        /// <param name="calibrationPlaneName">The calibration plane name.</param> 
        /// <param name="tableName">Table Name.</param>
        /// <param name="isInterpolationTypeSupported">If this attribute is supported.</param> 
        /// <param name="sparameterOrientation">S Parameter Orientation.</param>  
        /// <param name="interpolationType">Interpolation Type.</param>
        /// <param name="linearInterpolationFormat">Linear Interpolation Format.</param>  
        public DeembeddingParameters(string s2pFilePath, string port, string calibrationPlaneName, string tableName, bool isInterpolationTypeSupported, SParameterOrientation sparameterOrientation, InterpolationType interpolationType, LinearInterpolationFormat linearInterpolationFormat)
        {
            // A default-constructed instance skips this constructor. Every string is then null and
            // each enum sits at its first member: Port1TowardsDUT, Nearest and RealAndImaginary.
            S2pFilePath = s2pFilePath;
            Port = port;
            CalibrationPlaneName = calibrationPlaneName;
            TableName = tableName;
            SParameterOrientation = sparameterOrientation;
            InterpolationType = interpolationType;
            LinearInterpolationFormat = linearInterpolationFormat;
            IsInterpolationTypeSupported = isInterpolationTypeSupported;
        }

        /// <summary> Gets s2p file path.</summary>
        public string S2pFilePath { get; }

        /// <summary> Gets the port name</summary>
        public string Port { get; }

        /// <summary> Gets calibration plane name</summary>
        public string CalibrationPlaneName { get; }

        /// <summary> Gets table name.</summary>
        public string TableName { get; }

        /// <summary> Gets sValue for Interpolation Type enabled/disabled support</summary>
        public bool IsInterpolationTypeSupported { get; }

        /// <summary> Gets SParameter orientation.</summary>
        public SParameterOrientation SParameterOrientation { get; }

        /// <summary> Gets interpolation Type.</summary>
        public InterpolationType InterpolationType { get; }

        /// <summary> Gets linear Interpolation Format.</summary>
        public LinearInterpolationFormat LinearInterpolationFormat { get; }

        /// <summary>Determines whether the specified DeembeddingParameters is equal to an object.</summary>
        /// <param name="other">Specified DeembeddingParameters.</param>
        /// <returns>True if specified DeembeddingParameters is equal to an object, otherwise false.</returns>
        public bool Equals(DeembeddingParameters other)
        {
            // Strings compare ordinally and case-sensitively, so paths that differ only in letter
            // case are different. IsInterpolationTypeSupported takes no part, so two instances
            // that differ only in that flag compare equal.
            return other.S2pFilePath == S2pFilePath &&
                   other.Port == Port &&
                   other.CalibrationPlaneName == CalibrationPlaneName &&
                   other.TableName == TableName &&
                   other.SParameterOrientation == SParameterOrientation &&
                   other.InterpolationType == InterpolationType &&
                   other.LinearInterpolationFormat == LinearInterpolationFormat;
        }

        /// <summary>Determines whether the specified object is equal to another object.</summary>
        /// <param name="obj">Specified object.</param>
        /// <returns>True if specified object is equal to another object, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // A null argument, or any object that is not DeembeddingParameters, fails the pattern
            // and yields false. A boxed instance is unboxed and compared field by field.
            if (obj is DeembeddingParameters other)
            {
                return this.Equals(other);
            }
            else
                return false;
        }

        /// <summary> Gets the hash code of the <see cref="DeembeddingParameters"/>.</summary>
        /// <returns>Hash code that represents an instance of the <see cref="DeembeddingParameters"/>.</returns>
        public override int GetHashCode()
        {
            // Only Port and TableName feed the hash. Equals compares both, so equal instances
            // always hash alike. Instances that share port and table but differ in file path or
            // settings also hash alike, which collides but keeps lookups correct.
            return HashCodeHelper.CombineHashCodes(Port?.GetHashCode(), TableName?.GetHashCode());
        }
        /// <summary>Equals operator that compares specified parameters.</summary>
        /// <param name="left"><see cref="DeembeddingParameters"/>.</param>
        /// <param name="right"><see cref="DeembeddingParameters"/>.</param>
        /// <returns>True if this specified parameters are equal, otherwise false.</returns>
        public static bool operator ==(DeembeddingParameters left, DeembeddingParameters right)
        {
            // A struct operand can never be null, so both operators defer to the typed Equals and
            // follow its rules.
            return left.Equals(right);
        }
        /// <summary>Not Equals operator that compares specified parameters.</summary>
        /// <param name="left"><see cref="DeembeddingParameters"/>.</param>
        /// <param name="right"><see cref="DeembeddingParameters"/>.</param>
        /// <returns>True if this specified parameters are not equal, otherwise false.</returns>
        public static bool operator !=(DeembeddingParameters left, DeembeddingParameters right)
        {
            return !left.Equals(right);
        }
    }
}
