#!/usr/bin/env python3
# Device stand-in: the Aldaza NFC handheld (AldazaProtocol, as AldazaCommManager speaks it) on a pty linked as
# COMn at 115200 (started by devices.sh behind socat). Frames 02 cmd lenH lenL data ckL ckH
# (Fletcher over cmd..data); replies 02 cmd status lenH lenL data ckL ckH (errors: 02 21 status
# 00 00 ckL ckH). It keeps the tag memory (M24LR-style, password-protected writes), the loaded
# file, check areas, verification values and the device log entries. With the tag absent, tag
# operations get no reply.
import argparse
import os
import uuid

from simcommon import Sim, fletcher, log

ST_OK, ST_BAD_PASSWORD, ST_LOCKED, ST_BAD_CMD, ST_RANGE = 0x00, 12, 14, 0x01, 0x02
TAG_CMDS = {0x07, 0x09, 0x2B}


class AldazaSim(Sim):
    def __init__(self, a):
        super().__init__(a.link, a.events, a.idle_timeout)
        self.a = a
        self.tag = bytearray(a.tag_size)
        if a.tag_image and os.path.exists(a.tag_image):
            data = open(a.tag_image, 'rb').read()[:a.tag_size]
            self.tag[:len(data)] = data
        self.tag_password = bytes.fromhex(a.tag_password) if a.tag_password else None
        self.password = bytes(4)
        self.nfc_op = False
        self.file = []                    # (address, data) records of the loaded file
        self.mask_write = None
        self.loading = False
        self.check_areas = {}             # index -> (start, length)
        self.verifications = []           # 12-byte records
        self.entries = self.load_entries(a.logs)

    @staticmethod
    def load_entries(path):
        """Log file lines: <serial decimal> <guid> <status decimal>."""
        entries = []
        if path and os.path.exists(path):
            for line in open(path):
                parts = line.split()
                if len(parts) >= 3 and not line.startswith('#'):
                    entries.append((int(parts[0]), uuid.UUID(parts[1]).bytes_le, int(parts[2])))
        return entries

    def tag_present(self):
        ctl = self.a.tag_control
        if ctl and os.path.exists(ctl):
            return open(ctl).read().strip().lower() != 'absent'
        return not self.a.tag_absent

    def reply(self, cmd, status=ST_OK, data=b''):
        if status != ST_OK:                               # error frames come as 02 21 status 00 00
            cmd, data = 0x21, b''
        body = bytes([cmd, status, len(data) >> 8, len(data) & 0xFF]) + bytes(data)
        self.send(b'\x02' + body + bytes(fletcher(body)))

    def writable(self, addr, length):
        """Status for a tag write: protected tags need START_NFC_OP with the right password."""
        if addr + length > len(self.tag):
            return ST_RANGE
        if self.tag_password is None:
            return ST_OK
        if not self.nfc_op:
            return ST_LOCKED
        return ST_OK if self.password == self.tag_password else ST_BAD_PASSWORD

    def parse(self, buf):
        if buf[0] != 0x02:
            return 1
        if len(buf) < 4:
            return 0
        n = 4 + (buf[2] << 8 | buf[3]) + 2
        if len(buf) < n:
            return 0
        f = bytes(buf[:n])
        if bytes(fletcher(f[1:-2])) != f[-2:]:
            log('bad checksum', f.hex(' '))
            return n
        self.handle(f[1], f[4:-2])
        return n

    def handle(self, cmd, d):
        if cmd in TAG_CMDS and not self.tag_present():
            log('tag absent: no reply to', hex(cmd))
            return
        if cmd == 0x23:                                   # SCAN
            self.reply(0x23)
        elif cmd == 0x0B:                                 # GET_STATUS: 14 data bytes
            mv = self.a.battery_mv
            fw = [int(x) for x in self.a.firmware.split('.')][:3]
            data = bytes([mv >> 8, mv & 0xFF, int(self.tag_present()), len(self.file) & 0xFF,
                          len(self.entries) >> 8, len(self.entries) & 0xFF, 0, 0, 0, 0] + fw + [0])
            self.reply(0x0B, data=data)
        elif cmd == 0x07 and len(d) == 4:                 # READ_NFC_DATA addr len
            addr, ln = d[0] << 8 | d[1], d[2] << 8 | d[3]
            if addr + ln > len(self.tag):
                self.reply(0x07, ST_RANGE)
            else:
                self.reply(0x07, data=self.tag[addr:addr + ln])
        elif cmd == 0x09 and len(d) >= 2:                 # WRITE_NFC_DATA addr data
            addr, data = d[0] << 8 | d[1], d[2:]
            st = self.writable(addr, len(data))
            if st == ST_OK:
                self.tag[addr:addr + len(data)] = data
                self.save_tag()
            self.reply(0x09, st)
        elif cmd == 0x2D and len(d) == 5:                 # M24LR_SET_PASSWORD 01 p0..p3
            self.password = bytes(d[1:5])
            self.reply(0x2D)
        elif cmd == 0x2B:                                 # START_NFC_OP
            self.nfc_op = True
            self.reply(0x2B)
        elif cmd == 0x2C:                                 # END_NFC_OP
            self.nfc_op = False
            self.reply(0x2C)
        elif cmd == 0x19:                                 # CLEAR_FILE
            self.file, self.mask_write, self.verifications = [], None, []
            self.reply(0x19)
        elif cmd == 0x16:                                 # START_LOAD_FILE
            self.file, self.mask_write, self.loading = [], None, True
            self.reply(0x16)
        elif cmd == 0x18 and len(d) >= 2:                 # LOAD_FILE addr data
            self.file.append((d[0] << 8 | d[1], bytes(d[2:])))
            self.reply(0x18, ST_OK if self.loading else ST_BAD_CMD)
        elif cmd == 0x27 and len(d) == 5:                 # MASK_WRITE 00 addr mask value
            self.mask_write = (d[1] << 8 | d[2], d[3], d[4])
            self.reply(0x27)
        elif cmd == 0x17:                                 # END_LOAD_FILE
            self.reply(0x17, ST_OK if self.loading else ST_BAD_CMD)
            self.loading = False
            log('file loaded:', ' '.join('%04X:%s' % (a, d.hex()) for a, d in self.file), 'mask write', self.mask_write)
        elif cmd == 0x28 and len(d) == 5:                 # ADD_CHECK_AREA idx start len
            self.check_areas[d[0]] = (d[1] << 8 | d[2], d[3] << 8 | d[4])
            self.reply(0x28)
        elif cmd == 0x29 and len(d) == 1:                 # DEL_CHECK_AREA idx
            self.check_areas.pop(d[0], None)
            self.reply(0x29)
        elif cmd == 0x26 and len(d) == 12:                # SET_VERIF_VALUES
            self.verifications = [v for v in self.verifications if v[0] != d[0]] + [bytes(d)]
            self.reply(0x26)
        elif cmd == 0x0F:                                 # GET_ENTRY_COUNT
            self.reply(0x0F, data=bytes([len(self.entries) >> 8, len(self.entries) & 0xFF]))
        elif cmd == 0x10 and len(d) == 2:                 # GET_ENTRY idx
            i = d[0] << 8 | d[1]
            if i >= len(self.entries):
                self.reply(0x10, ST_RANGE)
            else:
                serial, guid, status = self.entries[i]
                self.reply(0x10, data=serial.to_bytes(4, 'little') + guid + bytes([status]))
        elif cmd == 0x11:                                 # CLEAR_ENTRY
            self.entries = []
            self.reply(0x11)
        elif cmd in (0x01, 0x24, 0x1F):                   # BEEP, BEEP_MODE, SET_TOUT
            self.reply(cmd)
        else:
            self.reply(cmd, ST_BAD_CMD)

    def save_tag(self):
        if self.a.tag_image:
            with open(self.a.tag_image, 'wb') as f:
                f.write(self.tag)


def main():
    p = argparse.ArgumentParser(description='Aldaza NFC handheld simulator (stdin/stdout = pty)')
    p.add_argument('--link', required=True)
    p.add_argument('--events', default='')
    p.add_argument('--idle-timeout', type=float, default=300)
    p.add_argument('--ready', help='file created once the simulator listens')
    p.add_argument('--tag-image', help='raw tag memory file (loaded at start, rewritten on write)')
    p.add_argument('--tag-size', type=lambda s: int(s, 0), default=8192)
    p.add_argument('--tag-password', default='', help='8 hex digits: tag writes need it')
    p.add_argument('--tag-absent', action='store_true')
    p.add_argument('--tag-control', help='file whose content "absent"/"present" overrides')
    p.add_argument('--logs', help='device log entries: "<serial> <guid> <status>" per line')
    p.add_argument('--battery-mv', type=int, default=4100)
    p.add_argument('--firmware', default='1.4.2')
    a = p.parse_args()
    AldazaSim(a).run(a.ready)


if __name__ == '__main__':
    main()
