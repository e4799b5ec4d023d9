#!/usr/bin/env python3
"""Stand-in for the telemetry web server the agent (001) posts its usage events to.

Listens on 127.0.0.1, records the body of each POST as one file (<dir>/NNNN.json)
and answers 200; a body that contains the --refuse text is answered 500 and not recorded.
    python3 stubs/telemetry/telemetry_server.py --port 8085 --dir /tmp/telemetry [--refuse TEXT]
"""
import argparse, http.server, os, threading

args = None
lock = threading.Lock()


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if args.refuse and args.refuse.encode() in body:
            self.send_response(500)
            self.end_headers()
            return
        with lock:
            n = len(os.listdir(args.dir)) + 1
            with open(os.path.join(args.dir, "%04d.json" % n), "wb") as f:
                f.write(body)
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8085)
    p.add_argument("--dir", default="telemetry")
    p.add_argument("--refuse", default="")
    args = p.parse_args()
    os.makedirs(args.dir, exist_ok=True)
    http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
