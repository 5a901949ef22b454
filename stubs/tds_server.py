#!/usr/bin/env python3
"""Stand-in for SQL Server (database Joke), speaking TDS on 127.0.0.1:1433 with SQLite behind it.

It reads the schema file (src/SinaWb/Joke.sql by default): tables are made in SQLite and each
procedure's body is kept and run with the RPC's parameters bound. An SQL batch runs in SQLite and
its rows come back as a result set; an error comes back as a TDS error. Any login is taken.
Usage: tds_server.py [schema.sql] [port]"""
import os, re, socketserver, sqlite3, struct, sys, threading

COLLATION = bytes([0x04, 0x08, 0xD0, 0x00, 0x00])  # Chinese_PRC_CI_AS: VarChar values are GBK
CODEPAGE = "gbk"
PACKET = 4096

db = sqlite3.connect(":memory:", check_same_thread=False)
db.isolation_level = None
lock = threading.Lock()
procedures = {}


def load_schema(path):
    with open(path, encoding="utf-8") as f:
        batches = re.split(r"^\s*GO\s*$", f.read(), flags=re.M | re.I)
    for batch in filter(str.strip, batches):
        m = re.match(r"\s*CREATE\s+PROC(?:EDURE)?\s+(?:dbo\.)?\[?(\w+)\]?.*?\bAS\b(.*)", batch, re.S | re.I)
        if m:
            procedures[m.group(1).lower()] = m.group(2).strip()
        else:
            db.execute(batch)


def us_varchar(s):
    return struct.pack("<H", len(s)) + s.encode("utf-16-le")


def b_varchar(s):
    return struct.pack("<B", len(s)) + s.encode("utf-16-le")


def done(token, status, cmd, count):
    return struct.pack("<BHHQ", token, status, cmd, count)


def error(message):
    body = struct.pack("<iBB", 50000, 1, 16) + us_varchar(message) + b_varchar("tds_server") + b_varchar("") + struct.pack("<i", 1)
    return b"\xAA" + struct.pack("<H", len(body)) + body + done(0xFD, 0x02, 0, 0)


def result_set(cursor):
    """COLMETADATA and ROW tokens (every column as NVARCHAR) and the row count."""
    names = [d[0] for d in cursor.description]
    out = b"\x81" + struct.pack("<H", len(names))
    for name in names:
        out += struct.pack("<IHBH", 0, 0x0001, 0xE7, 8000) + COLLATION + b_varchar(name)
    rows = cursor.fetchall()
    for row in rows:
        out += b"\xD1"
        for value in row:
            if value is None:
                out += b"\xFF\xFF"
            else:
                data = str(value).encode("utf-16-le")
                out += struct.pack("<H", len(data)) + data
    return out, len(rows)


def run(sql, params, in_proc):
    """Runs one statement; returns the reply's tokens up to the statement's own DONE."""
    with lock:
        try:
            cursor = db.execute(sql, params)
        except sqlite3.Error as e:
            return None, error(str(e))
        token = 0xFF if in_proc else 0xFD
        if cursor.description:
            rows, count = result_set(cursor)
            return count, rows + done(token, 0x10, 0xC1, count)
        count = max(cursor.rowcount, 0)
        return count, done(token, 0x10, 0xC3 if in_proc else 0xC1, count)


def skip_headers(data):
    return data[struct.unpack("<I", data[:4])[0]:]


def rpc(data):
    data = skip_headers(data)
    (n,) = struct.unpack("<H", data[:2])
    name = data[2:2 + 2 * n].decode("utf-16-le")
    pos = 2 + 2 * n + 2
    params = {}
    while pos < len(data):
        n = data[pos]
        pname = data[pos + 1:pos + 1 + 2 * n].decode("utf-16-le").lstrip("@")
        pos += 1 + 2 * n + 1
        kind = data[pos]
        if kind not in (0xA7, 0xE7):
            return error("parameter type 0x%02X is not supported" % kind)
        pos += 1 + 2 + 5
        (length,) = struct.unpack("<H", data[pos:pos + 2])
        raw = data[pos + 2:pos + 2 + (0 if length == 0xFFFF else length)]
        pos += 2 + len(raw)
        params[pname] = None if length == 0xFFFF else raw.decode(CODEPAGE if kind == 0xA7 else "utf-16-le")
    body = procedures.get(name.split(".")[-1].strip("[]").lower())
    if body is None:
        return error("Could not find stored procedure '%s'." % name)
    count, tokens = run(body, params, True)
    if count is None:
        return tokens
    return tokens + b"\x79" + struct.pack("<i", 0) + done(0xFE, 0, 0xC3, 0)


def prelogin():
    version, encryption = bytes([15, 0, 0x07, 0xD0, 0, 0]), b"\x02"
    head = 2 * 5 + 1
    return (struct.pack(">BHH", 0, head, len(version)) + struct.pack(">BHH", 1, head + len(version), 1)
            + b"\xFF" + version + encryption)


def login():
    env = b"\xE3" + struct.pack("<H", 8) + b"\x07\x05" + COLLATION + b"\x00"
    ack = struct.pack("<B", 1) + bytes([0x74, 0, 0, 4]) + b_varchar("tds_server") + bytes([15, 0, 0, 0])
    return env + b"\xAD" + struct.pack("<H", len(ack)) + ack + done(0xFD, 0, 0, 0)


class Handler(socketserver.BaseRequestHandler):
    def recv(self, n):
        data = b""
        while len(data) < n:
            part = self.request.recv(n - len(data))
            if not part:
                raise EOFError
            data += part
        return data

    def message(self):
        data = b""
        while True:
            kind, status, length = struct.unpack(">BBH", self.recv(8)[:4])
            data += self.recv(length - 8)
            if status & 0x01:
                return kind, data

    def send(self, payload):
        chunks = [payload[i:i + PACKET - 8] for i in range(0, len(payload), PACKET - 8)] or [b""]
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(chunk) + 8, 0, (i + 1) % 256, 0) + chunk)

    def handle(self):
        try:
            while True:
                kind, data = self.message()
                if kind == 0x12:
                    self.send(prelogin())
                elif kind == 0x10:
                    self.send(login())
                elif kind == 0x01:
                    self.send(run(skip_headers(data).decode("utf-16-le"), {}, False)[1])
                elif kind == 0x03:
                    self.send(rpc(data))
                elif kind == 0x06:
                    self.send(done(0xFD, 0x20, 0, 0))
                else:
                    self.send(error("packet type 0x%02X is not supported" % kind))
        except (EOFError, ConnectionError):
            pass


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    here = os.path.dirname(os.path.abspath(__file__))
    load_schema(sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "..", "src", "SinaWb", "Joke.sql"))
    Server(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 1433), Handler).serve_forever()
