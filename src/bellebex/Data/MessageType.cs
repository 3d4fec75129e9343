/*
 * Maps each message kind to its numeric type code. Char literals give the character's code, so 's'
 * is 115 and 'W' is 87. RACECAST, at 1000, lies above the byte range.
 */
namespace BelleBex.Data
{
    public enum MessageType
    {
        RACE_STATUS = 's',   
        CAR_POSITION = 'W',  
        CAMERA_CONFIG = 0xca, 
        CHANGE_QUALITY = 0xd7, 
        VIEWPORT_DIMS = 0xd9, 
        RENDER_BACKGROUND = 0xdb,
        RENDER_FOREGROUND = 0xdc,
        DRIVER_LINES = 0xdf,
        APP_MODE = 0xe0,
        EXTENDED_PIT = 0xe3,
        DRIVER_LIST = 0xe5,
        RACECAST = 0x3e8
    }
}
