#!/usr/bin/env python3
# Server stand-in (no real server can be had here) for the two outside services the program reaches:
#  (a) the FileOperations .asmx SOAP service (the proxy in DorsaTra.Shared.WebServicesProxy): LoadFile stores the
#      uploaded application under the customer's (OEM) code, GetFilesByOEMCode lists that customer's
#      stored files back as ProgramMetadata (MPTID read from the file's MotorProductType). Other
#      operations get a SOAP fault. SRA/SRD are not checked (their salt is scrubbed from the code).
#  (b) the Azure table and blob storage the software updater reads (SoftwareUpdaterService):
#      GET /<account>/<table>(PartitionKey='p',RowKey='r') -> <data>/tables/<table>/<p>/<r>.json as an
#      OData JSON entity; GET/HEAD /<account>/<container>/<blob> -> <data>/blobs/<container>/<blob>.
#      No authentication check.
# Listens on 127.0.0.1 only and stops by itself after --lifetime seconds. Python 3 standard library.
# Usage: fakeservices.py --data DIR [--soap-port N] [--blob-port 10000] [--table-port 10002]
#        [--lifetime 120]   (a port of 0 leaves that service off; prints "ready" once listening)
import argparse
import datetime
import email.utils
import hashlib
import json
import os
import re
import sys
import threading
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP_ENV = 'http://schemas.xmlsoap.org/soap/envelope/'
APP_EXTENSION = '.MELVAVEL_Application'
DATA = '.'


def safe(name):
    """A file-system-safe form of a client-given name (no separators, no leading dots)."""
    return re.sub(r'[^A-Za-z0-9_. -]', '_', name or '').lstrip('.') or '_'


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, fmt, *args):
        sys.stderr.write('fakeservices: ' + (fmt % args) + '\n')

    def send(self, status, body=b'', ctype='text/xml; charset=utf-8', headers=None, head=False):
        self.send_response(status)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(body)))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        self.end_headers()
        if not head:
            self.wfile.write(body)

    # ---- SOAP -------------------------------------------------------------------------------
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        if self.server.kind != 'soap':
            return self.send(405)
        try:
            envelope = ET.fromstring(body)
            request = next(iter(envelope.find('{%s}Body' % SOAP_ENV)))
        except (ET.ParseError, StopIteration, TypeError):
            return self.fault('soap:Client', 'Malformed SOAP request')
        ns, op = request.tag[1:].split('}', 1) if request.tag.startswith('{') else ('', request.tag)
        args = {child.tag.split('}')[-1]: (child.text or '') for child in request}
        handler = getattr(self, 'op_' + op, None)
        if handler is None:
            return self.fault('soap:Client', 'Operation %s is not offered by this stand-in' % op)
        result = handler(args)
        xml = ('<?xml version="1.0" encoding="utf-8"?>'
               '<soap:Envelope xmlns:soap="%s" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" '
               'xmlns:xsd="http://www.w3.org/2001/XMLSchema"><soap:Body>'
               '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>'
               '</soap:Body></soap:Envelope>') % (SOAP_ENV, op, ns, op, result, op, op)
        self.send(200, xml.encode('utf-8'))

    def fault(self, code, message):
        xml = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body><soap:Fault>'
               '<faultcode>%s</faultcode><faultstring>%s</faultstring><detail /></soap:Fault></soap:Body>'
               '</soap:Envelope>') % (SOAP_ENV, code, escape(message))
        self.send(500, xml.encode('utf-8'))

    @staticmethod
    def customer_folder(oem):
        return os.path.join(DATA, 'files', safe(oem.upper()))

    def op_LoadFile(self, a):
        folder = self.customer_folder(a.get('OEM'))
        os.makedirs(folder, exist_ok=True)
        try:
            ET.fromstring(a.get('App', ''))
        except ET.ParseError:
            return 'false'
        with open(os.path.join(folder, safe(a.get('AppName')) + APP_EXTENSION), 'w', encoding='utf-8') as f:
            f.write(a.get('App', ''))
        return 'true'

    def op_GetFilesByOEMCode(self, a):
        folder = self.customer_folder(a.get('OEMCode'))
        items = []
        names = sorted(n for n in os.listdir(folder) if n.endswith(APP_EXTENSION)) if os.path.isdir(folder) else []
        for pmid, name in enumerate(names, 1):
            path = os.path.join(folder, name)
            app = ET.parse(path).getroot()
            mpt = (app.findtext('MotorProductType') or '7').strip()
            program = app.find('motorPrograms/motorProgram')
            updated = datetime.datetime.fromtimestamp(os.path.getmtime(path)).replace(microsecond=0).isoformat()
            items.append('<ProgramMetadata><PMID>%d</PMID><OEMID>0</OEMID><PrtNbr /><FileName>%s</FileName>'
                         '<PgmName>%s</PgmName><MPTID>%s</MPTID><HorsePower /><Volts /><LastUpdateDate>%s</LastUpdateDate>'
                         '</ProgramMetadata>' % (pmid, escape(name[:-len(APP_EXTENSION)]),
                                                 escape(program.get('name', '') if program is not None else ''),
                                                 escape(mpt), updated))
        return ''.join(items)

    # ---- storage ----------------------------------------------------------------------------
    def do_HEAD(self):
        self.do_GET(head=True)

    def do_GET(self, head=False):
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        if self.server.kind == 'table':
            m = re.match(r"^/[^/]+/([^/(]+)\(PartitionKey='(.*)',RowKey='(.*)'\)$", path)
            if not m:
                return self.not_found(head)
            table, pk, rk = m.groups()
            file = os.path.join(DATA, 'tables', safe(table), safe(pk), safe(rk) + '.json')
            if not os.path.isfile(file):
                return self.not_found(head)
            entity = json.load(open(file, encoding='utf-8'))
            stamp = datetime.datetime.utcfromtimestamp(os.path.getmtime(file)).strftime('%Y-%m-%dT%H:%M:%S.0000000Z')
            etag = "W/\"datetime'%s'\"" % urllib.parse.quote(stamp)
            entity.update({'odata.metadata': 'http://%s/%s/$metadata#%s/@Element' % (self.headers.get('Host'), path.split('/')[1], table),
                           'odata.etag': etag, 'PartitionKey': pk, 'RowKey': rk, 'Timestamp': stamp})
            return self.send(200, json.dumps(entity).encode('utf-8'),
                             'application/json;odata=minimalmetadata;streaming=true;charset=utf-8',
                             {'ETag': etag, 'x-ms-version': '2018-03-28'}, head)
        if self.server.kind == 'blob':
            parts = path.split('/', 3)
            if len(parts) < 4:
                return self.not_found(head)
            file = os.path.join(DATA, 'blobs', safe(parts[2]), safe(parts[3]))
            if not os.path.isfile(file):
                return self.not_found(head, 'BlobNotFound')
            data = open(file, 'rb').read()
            headers = {'ETag': '"0x%s"' % hashlib.md5(data).hexdigest()[:16].upper(),
                       'Last-Modified': email.utils.formatdate(os.path.getmtime(file), usegmt=True),
                       'x-ms-blob-type': 'BlockBlob', 'x-ms-version': '2018-03-28', 'Accept-Ranges': 'bytes'}
            rng = re.match(r'bytes=(\d+)-(\d*)', self.headers.get('x-ms-range') or self.headers.get('Range') or '')
            if rng:
                start = int(rng.group(1))
                end = min(int(rng.group(2)) if rng.group(2) else len(data) - 1, len(data) - 1)
                headers['Content-Range'] = 'bytes %d-%d/%d' % (start, end, len(data))
                return self.send(206, data[start:end + 1], 'application/octet-stream', headers, head)
            return self.send(200, data, 'application/octet-stream', headers, head)
        self.send(404)

    def not_found(self, head, code='ResourceNotFound'):
        body = json.dumps({'odata.error': {'code': code, 'message': {'lang': 'en-US', 'value': 'The specified resource does not exist.'}}})
        self.send(404, body.encode('utf-8'), 'application/json;odata=minimalmetadata;charset=utf-8',
                  {'x-ms-error-code': code, 'x-ms-version': '2018-03-28'}, head)


def main():
    global DATA
    p = argparse.ArgumentParser()
    p.add_argument('--data', required=True)
    p.add_argument('--soap-port', type=int, default=0)
    p.add_argument('--blob-port', type=int, default=0)
    p.add_argument('--table-port', type=int, default=0)
    p.add_argument('--lifetime', type=float, default=120)
    a = p.parse_args()
    DATA = os.path.abspath(a.data)
    servers = []
    for kind, port in (('soap', a.soap_port), ('blob', a.blob_port), ('table', a.table_port)):
        if port:
            server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
            server.kind = kind
            server.daemon_threads = True
            threading.Thread(target=server.serve_forever, daemon=True).start()
            servers.append(server)
    print('ready', flush=True)
    threading.Event().wait(a.lifetime)
    for server in servers:
        server.shutdown()


if __name__ == '__main__':
    main()
