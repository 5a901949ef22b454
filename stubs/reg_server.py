#!/usr/bin/env python3
"""Stand-in for the registration server that Tool.send (port 4518) and Tool.RegOrLogon (port 4393)
call. It reads each request and always refuses: RegOrLogon gets a reply whose error byte is
nonzero, send gets a refusal text. Listens on 127.0.0.1; config.ini's key server points the
program at it."""
import socket, socketserver, struct, threading

REFUSED = b"refused"


class Send(socketserver.BaseRequestHandler):
    def handle(self):
        self.request.recv(1024)
        self.request.sendall(REFUSED)


class RegOrLogon(socketserver.BaseRequestHandler):
    def recv(self, n):
        data = b""
        while len(data) < n:
            part = self.request.recv(n - len(data))
            if not part:
                break
            data += part
        return data

    def handle(self):
        head = self.recv(8)  # ReqHead {0, 0, 0, flag} and the body's length
        if len(head) < 8:
            return
        self.recv(struct.unpack("<i", head[4:])[0])
        # RepUser: the request's head, err = 1, Permission = 0; then 8 bytes of text.
        self.request.sendall(head[:4] + bytes([1, 0]) + REFUSED.ljust(8))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    servers = [Server(("127.0.0.1", 4518), Send), Server(("127.0.0.1", 4393), RegOrLogon)]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    servers[0].serve_forever()
