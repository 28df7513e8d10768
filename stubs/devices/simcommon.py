# Device stand-in support (serial box + motor, Aldaza handheld): the part both simulators share.
# A simulator runs behind socat (EXEC), so the pty linked as COMn is its stdin/stdout; this module
# reads those bytes, follows the DTR/RTS/BAUD lines the LD_PRELOAD shim (fakemodem.c) appends to
# $FAKEMODEM_EVENTS for this pty, sends delayed replies and stops after an idle timeout.
import os
import select
import sys
import time


def fletcher(data):
    """Check bytes (lo, hi) of the Fletcher sum the program uses (FletcherChecksum in DorsaTra.Utilities.IntegrityVerification)."""
    lo = hi = 0
    for b in data:
        lo = (lo + b) % 255
        hi = (hi + lo) % 255
    ck_lo = 255 - ((lo + hi) % 255)
    return ck_lo, 255 - ((lo + ck_lo) % 255)


def with_ck(data):
    data = bytes(data)
    return data + bytes(fletcher(data))


def ck_ok(frame, end=None):
    """True when frame[:end] ends with the Fletcher pair over the bytes before it."""
    frame = bytes(frame[:end] if end else frame)
    return len(frame) >= 4 and bytes(fletcher(frame[:-2])) == frame[-2:]


def log(*parts):
    print(time.strftime('%H:%M:%S'), *parts, file=sys.stderr, flush=True)


class Sim:
    """Byte loop: subclasses implement parse(buf) -> consumed count (0 = need more bytes) and
    may override on_lines(dtr, rts) / on_baud(baud)."""

    STALE = 0.3   # a partial frame older than this is dropped byte by byte

    def __init__(self, link, events, idle_timeout):
        self.link, self.events, self.idle_timeout = link, events, idle_timeout
        self.rx = bytearray()
        self.last_rx = self.last_activity = time.time()
        self.pending = []            # (due time, bytes)
        self.dtr = self.rts = None
        self.baud = 0
        self.ev_pos = 0               # devices.sh empties the events file before the start
        self.hold = None

    def send(self, data, delay=0.0):
        if delay > 0:
            self.pending.append((time.time() + delay, bytes(data)))
        else:
            os.write(1, bytes(data))
            log('TX', bytes(data).hex(' '))

    def tty(self):
        try:
            return os.path.realpath(self.link)
        except OSError:
            return None

    def hold_slave(self):
        # Keep one slave fd open so that socat never sees the pty hang up when the program
        # closes the port; nothing reads it, so the program's fd gets all the data.
        if self.hold is None and os.path.exists(self.link):
            try:
                self.hold = os.open(self.link, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
            except OSError:
                pass

    def poll_events(self):
        if not self.events or not os.path.exists(self.events):
            return
        size = os.path.getsize(self.events)
        if size < self.ev_pos:
            self.ev_pos = 0
        if size == self.ev_pos:
            return
        with open(self.events, 'rb') as f:
            f.seek(self.ev_pos)
            chunk = f.read()
        end = chunk.rfind(b'\n') + 1
        self.ev_pos += end
        me = self.tty()
        for line in chunk[:end].decode('ascii', 'replace').splitlines():
            parts = line.split()
            if len(parts) < 2 or parts[0] != me:
                continue
            vals = dict(p.split('=', 1) for p in parts[1:] if '=' in p)
            self.last_activity = time.time()
            if 'BAUD' in vals:
                self.baud = int(vals['BAUD'])
                self.on_baud(self.baud)
            if 'DTR' in vals and 'RTS' in vals:
                dtr, rts = vals['DTR'] == '1', vals['RTS'] == '1'
                old_dtr, old_rts = self.dtr, self.rts
                self.dtr, self.rts = dtr, rts
                self.on_lines(old_dtr, old_rts)

    def on_lines(self, old_dtr, old_rts):
        pass

    def on_baud(self, baud):
        pass

    def parse(self, buf):
        raise NotImplementedError

    def run(self, ready=None):
        log('start', self.link, 'events', self.events)
        if ready:
            open(ready, 'w').close()
        while True:
            now = time.time()
            self.hold_slave()
            r, _, _ = select.select([0], [], [], 0.005)
            if r:
                data = os.read(0, 4096)
                if not data:
                    log('stdin closed')
                    return
                log('RX', data.hex(' '))
                self.rx += data
                self.last_rx = self.last_activity = now
            self.poll_events()
            for item in [p for p in self.pending if p[0] <= now]:
                self.pending.remove(item)
                self.send(item[1])
            while self.rx:
                used = self.parse(self.rx)
                if used:
                    del self.rx[:used]
                elif time.time() - self.last_rx > self.STALE:
                    log('drop', self.rx[:1].hex())
                    del self.rx[:1]
                else:
                    break
            if self.idle_timeout and now - self.last_activity > self.idle_timeout:
                log('idle timeout')
                return
