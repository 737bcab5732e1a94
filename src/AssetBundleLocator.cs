/*
 * Treats a bundle name and path pair as one value. Equals and == both reach the private eq
 * overloads, so two separate instances with equal strings compare equal. GetHashCode hashes the
 * two strings joined together, which fits that rule because equal pairs join into equal strings.
 */
using System;

public class AssetBundleLocator
{
	public string bundleName;
	public string bundlePath;

	public AssetBundleLocator( string name, string path )
	{
		bundleName = name;
		bundlePath = path;
	}

	/// <summary>
	/// The reference check comes first, so two fields that are both null count as matching. Past
	/// that check, any null field makes the pair unequal.
	/// </summary>
	private bool eq( AssetBundleLocator other )
	{
		if( Object.ReferenceEquals( bundleName, other.bundleName ) && Object.ReferenceEquals( bundlePath, other.bundlePath ) )
			return true;

		if( bundlePath == null || other.bundlePath == null || bundleName == null || other.bundleName == null )
			return false;

		return bundleName.Equals( other.bundleName ) && bundlePath.Equals( other.bundlePath );
	}

	/// <summary>
	/// Non-locator objects are never equal; otherwise the typed overload makes the final string
	/// comparison.
	/// </summary>
	private bool eq( object obj )
	{
		if( obj is AssetBundleLocator )
		{
			if( Object.ReferenceEquals( bundleName, ( (AssetBundleLocator)obj ).bundleName ) && Object.ReferenceEquals( bundlePath, ( (AssetBundleLocator)obj ).bundlePath ) )
				return true;

			if( bundlePath == null || ( (AssetBundleLocator)obj ).bundlePath == null || bundleName == null || ( (AssetBundleLocator)obj ).bundleName == null )
				return false;

			return( this.eq( (AssetBundleLocator)obj ) );
		}

		return false;
	}

	public override bool Equals( object obj )
	{
		if( obj == null )
			return false;

		return this.eq( obj );
	}

	/// <summary>
	/// Joining can collide: ("ab","c") and ("a","bc") share a hash but are not equal.
	/// </summary>
	public override int GetHashCode()
	{
		return ( bundleName + bundlePath ).GetHashCode();
	}

	public override string ToString()
	{
		return "Bundle:" + bundleName + " - Path:" + bundlePath;
	}

	public static bool operator ==( AssetBundleLocator left, AssetBundleLocator right )
	{
		if( Object.ReferenceEquals( left, right ) )
			return true;

		// The casts to object keep these null tests from calling this operator again.
		if( (object)left == null || (object)right == null )
			return false;

		return left.eq( right );
	}

	public static bool operator !=( AssetBundleLocator left, AssetBundleLocator right )
	{
		return !( left == right );
	}
}
