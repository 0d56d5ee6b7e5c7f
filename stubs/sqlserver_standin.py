# A stand-in for SQL Server: speaks the part of TDS that System.Data.SqlClient uses and runs the SQL in SQLite.
# Usage: python3 stubs/sqlserver_standin.py [PORT]  (1433 by default, 0 takes a free port; prints the port first)
import os, socketserver, sqlite3, struct, sys, threading

COLLATION = bytes.fromhex("0904D00034")
DB = sqlite3.connect(":memory:", check_same_thread=False, isolation_level=None)
DB.execute("ATTACH DATABASE ':memory:' AS dbo")
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "Schema.sql")) as f:
    DB.executescript(f.read())
LOCK = threading.Lock()


def counted(text, count_format="<B"):
    """B_VARCHAR by default, US_VARCHAR with "<H": a character count, then UTF-16LE."""
    data = text.encode("utf-16-le")
    return struct.pack(count_format, len(data) // 2) + data


def done(status, curcmd, count):
    return struct.pack("<BHHQ", 0xFD, status, curcmd, count)


def read_value(buf, pos, max_length):
    """Reads an NVARCHAR value: a u16 length, or PLP chunks when the max length is 0xFFFF."""
    if max_length != 0xFFFF:
        (length,) = struct.unpack_from("<H", buf, pos)
        if length == 0xFFFF:
            return None, pos + 2
        return buf[pos + 2:pos + 2 + length].decode("utf-16-le"), pos + 2 + length
    (total,) = struct.unpack_from("<Q", buf, pos)
    pos += 8
    if total == 0xFFFFFFFFFFFFFFFF:
        return None, pos
    data = b""
    while True:
        (length,) = struct.unpack_from("<I", buf, pos)
        pos += 4
        if length == 0:
            return data.decode("utf-16-le"), pos
        data += buf[pos:pos + length]
        pos += length


def read_rpc(buf):
    """sp_executesql: returns the statement text and its parameters, keyed by name without the @."""
    pos = struct.unpack_from("<I", buf, 0)[0] + 2 + 2 + 2  # ALL_HEADERS, FFFF, procedure id, option flags
    values = []
    while pos < len(buf):
        count = buf[pos]
        name = buf[pos + 1:pos + 1 + 2 * count].decode("utf-16-le")
        pos += 1 + 2 * count + 1  # name, status
        if buf[pos] != 0xE7:
            raise ValueError("only NVARCHAR parameters are served, not type 0x%02X" % buf[pos])
        (max_length,) = struct.unpack_from("<H", buf, pos + 1)
        value, pos = read_value(buf, pos + 3 + len(COLLATION), max_length)
        values.append((name, value))
    return values[0][1], {name[1:]: value for name, value in values[2:]}


def error(text):
    """An ERROR token of class 16, which the client raises as a SqlException, then DONE with the error bit."""
    body = struct.pack("<iBB", 50000, 1, 16) + counted(text, "<H") + counted("sqlserver_standin") + counted("") + struct.pack("<i", 1)
    return struct.pack("<BH", 0xAA, len(body)) + body + done(0x02, 0, 0)


def run(sql, parameters):
    """Runs one statement; returns its reply tokens, or an ERROR token when SQLite refuses it."""
    try:
        with LOCK:
            cursor = DB.execute(sql, parameters)
            rows = cursor.fetchall()
    except sqlite3.Error as refused:
        return error(str(refused))
    if cursor.description is None:
        return done(0x10, 0, max(cursor.rowcount, 0))
    reply = struct.pack("<BH", 0x81, len(cursor.description))
    for column in cursor.description:
        reply += struct.pack("<IHBH", 0, 0x0001, 0xE7, 8000) + COLLATION + counted(column[0])
    for row in rows:
        reply += b"\xD1"
        for value in row:
            if value is None:
                reply += b"\xFF\xFF"
            else:
                data = str(value).encode("utf-16-le")
                reply += struct.pack("<H", len(data)) + data
    return reply + done(0x10, 0xC1, len(rows))


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        message = b""
        while True:
            kind, status, length = struct.unpack(">BBH", self.read_exactly(8)[:4])
            message += self.read_exactly(length - 8)
            if status & 0x01:
                return kind, message

    def read_exactly(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def send(self, payload):
        size = 4096 - 8
        for number, start in enumerate(range(0, max(len(payload), 1), size)):
            part = payload[start:start + size]
            last = start + size >= len(payload)
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(part) + 8, 0, (number + 1) % 256, 0) + part)

    def handle(self):
        while True:
            try:
                kind, message = self.read_message()
            except (EOFError, ConnectionError):
                return
            if kind == 0x12:  # PRELOGIN: VERSION, and ENCRYPTION not supported
                self.send(bytes.fromhex("00 000B 0006 01 0011 0001 FF 100000000000 02"))
            elif kind == 0x10:  # LOGIN7: any login
                collation = bytes.fromhex("E308000705") + COLLATION + b"\x00"
                ack = b"\x01" + bytes.fromhex("74000004") + counted("sqlserver_standin") + b"\x01\x00\x00\x00"
                self.send(collation + struct.pack("<BH", 0xAD, len(ack)) + ack + done(0, 0, 0))
            elif kind == 0x01:  # SQL_BATCH
                self.send(run(message[struct.unpack_from("<I", message)[0]:].decode("utf-16-le"), {}))
            elif kind == 0x03:  # RPC
                try:
                    self.send(run(*read_rpc(message)))
                except ValueError as refused:
                    self.send(error(str(refused)))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    server = Server(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 1433), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()
