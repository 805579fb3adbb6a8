/*
 * Office's three-valued flag as a COM enum.
 */
namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using System;
    
    
    /// <summary>
    /// Enum MsoTriState
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
    public enum MsoTriState {
        
        /// <summary>
        /// True is -1, the COM VARIANT_BOOL value; msoCTrue is 1.
        /// </summary>
        msoTrue = -1,
        
        msoFalse = 0,
        
        msoCTrue = 1,
        
        msoTriStateToggle = -3,
        
        msoTriStateMixed = -2,
    }
}
