#!/usr/bin/env python3
# Device stand-in: the serial box (PDIM/TIB, 2400 baud) and the motor behind it (test-mode
# protocol, 4800 baud), as CommSerialBox and CommMotor (TestModeProtocol) speak them. Runs behind
# `socat PTY,link=<dir>/COM7,raw,echo=0 EXEC:"python3 boxsim.py ..."` (see devices.sh). Modes:
# Box (after the RTS reset pulse), Passthru (after 'r': motor frames), Transparent (after 's').
# The motor keeps a memory image (user/vEE memory and secondary/BlakBox memory): writes are
# stored, reads come from the store; its first image comes from --image / --secondary files
# (Motorola S-record text, or raw binary placed at --image-base).
import argparse
import time

from simcommon import Sim, ck_ok, fletcher, log, with_ck

MEM_SIZE = 0x10000
ERR_NAK, ERR_RNG, ERR_WAIT, ERR_CMDX, ERR_PARMX = 0x3F, 0x5E, 0x57, 0x2D, 0x50


def load_image(path, base, fill):
    mem = bytearray([fill]) * MEM_SIZE
    if not path:
        return mem
    try:
        raw = open(path, 'rb').read()
    except OSError:
        log('no image file', path, '- zero-filled image')
        return mem
    if raw[:2] in (b'S0', b'S1', b'S2', b'S3'):
        for line in raw.decode('ascii', 'replace').splitlines():
            line = line.strip()
            alen = {'S1': 2, 'S2': 3, 'S3': 4}.get(line[:2])
            if not alen or len(line) < 10:
                continue
            rec = bytes.fromhex(line[2:])
            addr = int.from_bytes(rec[1:1 + alen], 'big')
            data = rec[1 + alen:rec[0]]
            for i, b in enumerate(data):
                mem[(addr + i) % MEM_SIZE] = b
    else:
        for i, b in enumerate(raw[:MEM_SIZE - base]):
            mem[base + i] = b
    return mem


class Motor:
    def __init__(self, a):
        self.a = a
        self.mem = load_image(a.image, a.image_base, 0x00)
        self.sec = load_image(a.secondary, a.image_base, 0x00)
        self.test_mode = self.flash_mode = self.easylink = False
        self.ram = {}                 # RAM words/long words by block id
        self.ram_bytes = {}           # 5E: 06 cutback speed, 07 cutback slope
        self.rotation = 1
        self.demand = 0.0             # 0..1 torque or PWM demand
        self.rpm, self.t = 0.0, time.time()

    def speed(self):
        """rpm follows the demand with a first-order lag (time constant 0.8 s)."""
        now = time.time()
        target = self.demand * self.a.max_rpm
        cut = self.ram_bytes.get(6, 0) * 256 / 22.0
        if cut > 0:
            target = min(target, cut)
        k = min(1.0, (now - self.t) / 0.8)
        self.rpm += (target - self.rpm) * k
        self.t = now
        return self.rpm

    def set_demand(self, value):
        self.speed()                              # advance the model up to now first
        self.demand = value

    def error(self, code):
        return with_ck([0x21, 0x05, code])

    def frame_len(self, buf):
        """Length of the motor frame at buf[0], None if unknown yet, -1 if not a frame."""
        if len(buf) < 2:
            return None
        cmd, ln = buf[0], buf[1]
        if cmd in (0x77, 0x4E):
            return None if len(buf) < 6 else 8 + (buf[4] | buf[5] << 8)
        return ln if 4 <= ln <= 64 else -1

    def handle(self, f):
        """Reply bytes for one complete frame f (None = no reply), plus delayed extras."""
        cmd = f[0]
        if cmd in (0x71, 0x61) and len(f) == 10:
            if not ck_ok(f, 9):
                return self.error(ERR_NAK), []
            if f[5] == 0xC3:                        # EasyLink transparent-mode heartbeat
                self.test_mode = True
                return bytes([0x64, 0x08, 0x02, 0x02, 0xA1, 0xC3, 0xD3, 0x29]), []
            self.test_mode = True
            return with_ck([0x64, 0x08, 0x02, 0x00, 0xA1, 0x53]), []
        if not ck_ok(f):
            return self.error(ERR_NAK), []
        if cmd == 0x58:
            self.test_mode = self.flash_mode = False
            self.set_demand(0.0)
            return with_ck([0x58, 0x04]), []
        if not self.test_mode:
            log('motor not in test mode, ignoring', hex(cmd))
            return None, []
        d = f[2:-2]
        off = d[0] | d[1] << 8 if len(d) >= 2 else 0
        cnt = d[2] | d[3] << 8 if len(d) >= 4 else 0
        if cmd == 0x49:
            a = self.a
            if self.easylink:
                return with_ck([0x49, 0x09, a.rev, a.control, a.mpt & 0xFF, a.rev, 0x00]), []
            return with_ck([0x49, 0x08, a.rev, a.control, a.mpt & 0xFF, a.mpt >> 8]), []
        if cmd == 0x56:
            return with_ck(b'\x56\x0A' + self.a.firmware.encode('ascii')[:6].ljust(6, b'0')), []
        if cmd == 0x4A:
            return with_ck([0x4A, 0x08, 0x00, self.a.map_type, self.a.blakbox_type, 0x00]), []
        if cmd == 0x4B and len(d) == 1:
            if d[0] > 3:
                return self.error(ERR_RNG), []
            size = self.a.block_size // 4           # reported: Fletcher pair of the section
            start = self.a.image_base + d[0] * size
            lo, hi = fletcher(self.mem[start:start + size])
            bad = d[0] in self.a.bad_sections
            return with_ck([0x4B, 0x0A, d[0], 0x3F if bad else 0x00, lo, hi, 0, 0]), []
        if cmd in (0x57, 0x4D) and len(d) == 4:
            if cmd == 0x4D and not self.a.blakbox_type:
                return self.error(ERR_CMDX), []
            if off + cnt > MEM_SIZE:
                return self.error(ERR_RNG), []
            store = self.mem if cmd == 0x57 else self.sec
            return with_ck(bytes([cmd, 0x08]) + bytes(d) + store[off:off + cnt]), []
        if cmd == 0x45:
            if bytes(d) != b'\xB9\x0A':
                return self.error(ERR_PARMX), []
            self.flash_mode = True
            return with_ck([0x45, 0x04]), []
        if cmd == 0x65 and len(d) == 1:
            if not self.flash_mode:
                return self.error(ERR_WAIT), []
            if d[0] not in b'AB':
                return self.error(ERR_RNG), []
            bs, base = self.a.block_size, self.a.image_base
            start = base if d[0] == ord('B') else base - bs
            self.mem[start:start + bs] = b'\xFF' * bs
            return with_ck([0x65, 0x04]), [(0.3, with_ck([0x65, 0x05, d[0]]))]
        if cmd in (0x77, 0x4E):
            if cmd == 0x77 and not self.flash_mode:
                return self.error(ERR_WAIT), []
            if off + cnt > MEM_SIZE:
                return self.error(ERR_RNG), []
            store = self.mem if cmd == 0x77 else self.sec
            store[off:off + cnt] = d[4:4 + cnt]
            done = with_ck(bytes([cmd, 0x08]) + bytes(d[:4]))
            if cmd == 0x4E:
                return done, []
            return with_ck([0x77, 0x04]), [(0.05 + cnt * 0.0005, done)]
        if cmd == 0x78:
            self.flash_mode = False
            return with_ck([0x78, 0x04]), []
        if cmd == 0x69:
            bs, base = self.a.block_size, self.a.image_base
            self.sec[base:base + bs] = self.mem[base:base + bs]
            return with_ck([0x69, 0x04]), []
        if cmd == 0x54:
            self.ram.clear()
            return with_ck([0x54, 0x04]), []
        if cmd in (0x44, 0x52) and len(d) == 1:
            if cmd == 0x52:
                self.rotation = d[0]
            return with_ck([cmd, 0x05, d[0]]), []
        if cmd == 0x47 and len(d) == 2:
            self.set_demand(min(1.0, (d[0] | d[1] << 8) / 65535.0))
            return with_ck([0x47, 0x06, d[0], d[1]]), []
        if cmd == 0x53:
            word = min(0xFFFF, int(round(self.speed() * 22)))
            return with_ck([0x53, 0x06, word & 0xFF, word >> 8]), []
        if cmd == 0x51:
            self.set_demand(0.0)
            return with_ck([0x51, 0x04]), []
        if cmd == 0x5E and len(d) == 2:
            self.ram_bytes[d[0]] = d[1]
            return with_ck([0x5E, 0x06, d[0], d[1]]), []
        if cmd == 0x5B and len(d) == 1:
            v = self.ram.get(d[0], bytes(2))
            return with_ck([0x5B, 0x07, d[0], v[1], v[0]]), []
        if cmd == 0x5D and len(d) == 3:
            self.ram[d[0]] = bytes(d[1:3])
            return with_ck([0x5D, 0x07] + list(d)), []
        if cmd == 0x6B and len(d) == 5:
            self.ram[d[0]] = bytes(d[1:5])
            return with_ck([0x6B, 0x09] + list(d)), []
        if cmd == 0x4F:
            return with_ck([0x4F, 0x04]), []
        if cmd == 0x50:
            return with_ck([0x50, 0x05, self.a.opto]), []
        return self.error(ERR_CMDX), []


# Box commands: fixed frame lengths (CR-terminated); 'X' and 'r' have a short and a long form.
BOX_LEN = {b'n': 2, b'P': 3, b'N': 4, b'T': 4, b'Y': 4, b'e': 6, b'f': 2, b't': 2, b'C': 2,
           b'B': 2, b'w': 3, b's': 2, b'q': 10}


class BoxSim(Sim):
    def __init__(self, a):
        super().__init__(a.link, a.events, a.idle_timeout)
        self.a = a
        self.motor = Motor(a)
        self.reset_box()

    def reset_box(self):
        self.mode = 'box'
        self.power = False
        self.pwm = 0.0
        self.auto = False                           # auto PWM (Y) sent: drives the motor without 24 V
        self.invert = False

    def on_lines(self, old_dtr, old_rts):
        if old_rts and not self.rts:                # RTS 1->0: the box reboots and says hello
            self.reset_box()
            self.rx.clear()
            self.pending.clear()
            if not self.motor.test_mode:
                self.motor.set_demand(0.0)
            self.send(b'PDIM' + bytes([self.a.box_version]) + b'\r', 0.01)
            log('box reset')

    def parse(self, buf):
        if self.mode == 'box':
            return self.parse_box(buf)
        if buf[0] == 0x72:                          # reboot motor ('r' forwarded)
            self.motor.test_mode = False
            return len(buf)
        n = self.motor.frame_len(buf)
        if n is None or (n > 0 and len(buf) < n):
            return 0
        if n < 0:
            self.send(self.motor.error(ERR_CMDX))
            return len(buf)
        if self.mode == 'passthru' and self.invert != self.a.invert_comm:   # wrong polarity: noise
            return n
        self.motor.easylink = self.mode == 'transparent'
        reply, later = self.motor.handle(bytes(buf[:n]))
        if reply:
            self.send(reply)
        for delay, data in later:
            self.send(data, delay)
        return n

    def parse_box(self, buf):
        c = bytes(buf[:1])
        if c == b'X':
            n = 3 if len(buf) >= 3 and buf[2] == 0x0D else 5
        elif c == b'r':
            n = 2 if len(buf) >= 2 and buf[1] == 0x0D else 3
        else:
            n = BOX_LEN.get(c)
        if n is None:
            return 1                                # not a box command: ignored
        if len(buf) < n:
            return 0
        f = bytes(buf[:n])
        if f[-1] != 0x0D:
            return 1
        m = self.motor
        if c == b'n':
            self.send([ord('n'), self.a.box_version, 0x0D])
        elif c == b'P':
            self.power = f[1] == ord('1')
            if not m.test_mode:
                m.set_demand(self.pwm if self.power else 0.0)
            self.send(f)
        elif c in (b'N', b'T', b'e', b'Y', b'X'):
            if c == b'X' and n == 3:
                self.pwm = min(f[1], 100) / 100.0
            elif c == b'Y':
                self.pwm, self.auto = min(f[1], 100) / 100.0, True
            elif c == b'e':
                self.pwm = min(f[2], 100) / 100.0
            if not m.test_mode:
                m.set_demand(self.pwm if self.power or self.auto else 0.0)
            self.send(f)
        elif c == b'f':
            level = int(min(250, 5 + m.speed() / self.a.max_rpm * 180)) if self.power else 0
            self.send([ord('f'), level, level, level, 0x0D])
        elif c == b't':
            rpm = m.speed() if self.power or self.auto or m.test_mode else 0.0
            period = int(5104167 / rpm) if rpm >= 1 else 0
            period = min(period, 0xFFFF)
            if period >> 8 == 0x27:                 # 0x27 high byte means "PWM frequency out of range"
                period = 0x2800
            cfm = int(rpm * self.a.cfm_per_rpm)
            self.send([ord('t'), period >> 8, period & 0xFF, cfm >> 8 & 0xFF, cfm & 0xFF, 0x0D])
        elif c == b'C':
            status = 0x00 if self.a.cable_fault else 0xF0 | (0x0F & self.a.opto)
            self.send([ord('C'), 0x00, status, 0x00, 0x0D])
        elif c == b'B':
            self.send([ord('B'), self.a.opto, 0x00, 0x0D])
        elif c == b'w':
            self.send([ord('w'), f[1], 0x0D])
        elif c == b'r':
            self.mode, self.invert = 'passthru', n == 3 and f[1] == 1
        elif c == b's':
            self.mode = 'transparent'
        elif c == b'q':                             # SetBaud4800 = test-mode request A via the box
            self.mode, self.invert = 'passthru', False
            reply, _ = m.handle(f) if not self.a.invert_comm else (None, [])
            if reply:
                self.send(reply)
        log('box', f.hex(' '), '->', self.mode)
        return n


def main():
    p = argparse.ArgumentParser(description='serial box + motor simulator (stdin/stdout = pty)')
    p.add_argument('--link', required=True, help='COMn link in the work dir (to match shim events)')
    p.add_argument('--events', default='', help='$FAKEMODEM_EVENTS file')
    p.add_argument('--idle-timeout', type=float, default=300)
    p.add_argument('--ready', help='file created once the simulator listens')
    p.add_argument('--box-version', type=int, default=25)
    p.add_argument('--mpt', type=lambda s: int(s, 0), default=0x0033, help='motor product type')
    p.add_argument('--rev', type=lambda s: int(s, 0), default=0x05, help='vEE map / control rev')
    p.add_argument('--control', type=lambda s: int(s, 0), default=0x01, help='control type')
    p.add_argument('--firmware', default='010203', help='6 ASCII chars -> "01.02.03"')
    p.add_argument('--map-type', type=lambda s: int(s, 0), default=0x01)
    p.add_argument('--blakbox-type', type=lambda s: int(s, 0), default=0x01, help='0 = no BlakBox')
    p.add_argument('--image', help='first user/vEE image: S-record or raw binary')
    p.add_argument('--secondary', help='first secondary (BlakBox) image: S-record or raw binary')
    p.add_argument('--image-base', type=lambda s: int(s, 0), default=0x2800)
    p.add_argument('--block-size', type=lambda s: int(s, 0), default=0x400)
    p.add_argument('--bad-section', dest='bad_sections', type=int, action='append', default=[],
                   help='vEE checksum section (0-3) that reports a failure; repeatable')
    p.add_argument('--max-rpm', type=float, default=1200)
    p.add_argument('--cfm-per-rpm', type=float, default=0.9)
    p.add_argument('--opto', type=lambda s: int(s, 0), default=0x07)
    p.add_argument('--cable-fault', action='store_true')
    p.add_argument('--invert-comm', action='store_true', help="motor needs 'r 01' (inverted)")
    a = p.parse_args()
    BoxSim(a).run(a.ready)


if __name__ == '__main__':
    main()
