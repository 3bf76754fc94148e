/*
 * Declares an otherwise empty class exposing one public string constant.
 */
using System;
using Xceed.FileSystem;
using Xceed.Compression;
using Xceed.Zip;
using Xceed.Compression.Formats;

namespace SldXceedZip
{
    public class XceedZip
    {
    	public const String licenseKey = "<XCEED_ZIP_LICENSE_KEY>";
    }
}
