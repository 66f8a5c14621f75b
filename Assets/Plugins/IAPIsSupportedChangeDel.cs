using System;

/// <summary>
/// Reports whether store purchasing is supported, with accompanying error text.
/// </summary>
public delegate void IAPIsSupportedChangeDel( bool bIsSupported, String Error );

//End of File
