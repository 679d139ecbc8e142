/*
 * Groups enum types for the ZALNORIA components. ZALNORIA_MeshQuad reads EWorldAxes and
 * EMeshAnchor, and ZALNORIA_Note stores an ENoteType.
 */
using UnityEngine;

public class ZALNORIA_Enums
{
        public enum EShiftChannels
        {
                TEXTURE,
                UV
        } // EShiftChannels
        
        /// <summary>
        /// GenerateQuad lays X values in the YZ plane, Y values in XZ and Z values in XY, with the
        /// sign flipping one in-plane direction.
        /// </summary>
        public enum EWorldAxes
        {
                X_PLUS,
                X_MINUS,
                Y_PLUS,
                Y_MINUS,
                Z_PLUS,
                Z_MINUS
        } // EWorldAxes
	
	public enum EWorldPlanes
        {
                XY,
                XZ,
                YZ
        } // EWorldPlanes
        
        public enum ENoteType
        {
                NONE,
                INFO,
                WARNING,
                ERROR
        } // ENoteType
        
        public enum ERNSRiderState
        {
                PLAYING,
                PAUSED,
                STOPPED
        } // ERNSRiderState
        
        public enum ERNSMapping
        {
                CONTINUOUS,
                SECTIONS
        } // ERNSMapping
        
        /// <summary>
        /// GenerateQuad shifts TOP and BOTTOM values vertically and LEFT and RIGHT values
        /// horizontally; CENTER gets no shift.
        /// </summary>
        public enum EMeshAnchor
        {
                CENTER,
                TOP_LEFT,
                TOP_MIDDLE,
                TOP_RIGHT,
                MIDDLE_LEFT,
                MIDDLE_RIGHT,
                BOTTOM_LEFT,
                BOTTOM_MIDDLE,
                BOTTOM_RIGHT
        } // EMeshAnchor
        
        
} // ZALNORIA_Enums.cs
