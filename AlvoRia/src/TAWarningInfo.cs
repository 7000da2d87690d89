/*
 * Byte codes for tracking warnings and for overlap. The overlap codes use one bit per side, so
 * OVERLAP_BOTH equals OVERLAP_LEFT | OVERLAP_RIGHT.
 */
using AlvoRia;

public class TAWarningInfo
{
	public const byte WARNING_NONE = 0;
	   
	public const byte WARNING_CLOSE_RIGHT = 7;
	   
	public const byte WARNING_BAD_IMAGE_QUALITY = 8;
	   
	public const byte WARNING_LIGHTING_BRIGHT = 9;
	   
	public const byte WARNING_LIGHTING_DARK = 10;
	
	public const byte WARNING_BAD_BACKGROUND = 11;

	//人太多警告
	public const byte WARNING_MANY_PEOPLE = 12;


	public const byte OVERLAP_NONE = 0;
	
	public const byte OVERLAP_LEFT = 1;
	
	public const byte OVERLAP_RIGHT = 2;
	
	public const byte OVERLAP_BOTH = 3;
}
