#!/usr/bin/env python3
"""Stand-in for the Sina Weibo API server (friendships/create.json and friendships/destroy.json).

Keeps who is followed in memory, per access token. Listens on 127.0.0.1 (port from argv, 8081 by
default); the library is pointed at it with the appSettings key SinaApiUrl."""
import json, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

followed = set()


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def error(self, code, error_code, message):
        self.reply(code, {"error": message, "error_code": error_code, "request": urlparse(self.path).path})

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8")).items()}
        api = urlparse(self.path).path.rstrip("/").split("/")[-2:]
        if api[0] != "friendships" or api[1] not in ("create.json", "destroy.json"):
            return self.error(404, 10014, "Request api not found!")
        token = form.get("access_token")
        if not token:
            return self.error(403, 21301, "auth faild!")
        try:
            uid = int(form.get("uid", ""))
        except ValueError:
            return self.error(400, 10008, "param error, see doc for more info.")
        key = (token, uid)
        if api[1] == "create.json":
            if key in followed:
                return self.error(400, 20506, "already followed")
            followed.add(key)
        else:
            if key not in followed:
                return self.error(400, 20522, "not followed")
            followed.discard(key)
        name = form.get("screen_name") or "user%d" % uid
        self.reply(200, {"id": uid, "idstr": str(uid), "screen_name": name, "name": name})

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8081
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
