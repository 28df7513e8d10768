/*
 * Bit patterns of the EON+ _nvFlg1 input-mode bits (low three bits: 1 PWM, 2 DSI/discrete,
 * 3 autoswitch PWM/DSI), and the masks UserMemoryEonPlus clears them with.
 */
namespace DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory
{
    public enum Flag1Bits : byte
    {
        DSI_OFF = 0x00,
        PWM_ON = 0x01,
        DSI_ON = 0x02,
        AUTO_SWITCH_ON = 0x03,
        AUTO_SWITCH_OFF = 0xFC,
        CLEAR_FLAG = 0xF8
    }
}
