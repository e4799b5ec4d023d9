#!/usr/bin/env python3
"""Stand-in for the update server of a product line: serves the files of stubs/update_server/ on
127.0.0.1 as python's http.server does, and also answers Range requests ("bytes=N-" or "bytes=N-M")
with 206 Partial Content, so the core's downloader resumes a paused download where it stopped.
    python3 stubs/update_server/range_server.py [--port 8086] [--rate BYTES_PER_SECOND]
--rate sends each file at most that many bytes a second (time to watch, pause and resume a download).
"""
import argparse, functools, http.server, os, re, time

args = None


class Handler(http.server.SimpleHTTPRequestHandler):
    def send_head(self):
        self.length = None
        m = re.match(r"bytes=(\d+)-(\d*)$", self.headers.get("Range", ""))
        path = self.translate_path(self.path)
        if not m or not os.path.isfile(path):
            return super().send_head()
        size = os.path.getsize(path)
        start, end = int(m.group(1)), min(int(m.group(2) or size - 1), size - 1)
        if start > end:
            self.send_error(416)
            return None
        f = open(path, "rb")
        f.seek(start)
        self.length = end - start + 1
        self.send_response(206)
        self.send_header("Content-Type", self.guess_type(path))
        self.send_header("Content-Range", "bytes %d-%d/%d" % (start, end, size))
        self.send_header("Content-Length", str(self.length))
        self.end_headers()
        return f

    def copyfile(self, source, outputfile):
        left = self.length
        step = max(args.rate // 10, 1) if args.rate else 65536
        try:
            while left is None or left > 0:
                data = source.read(step if left is None else min(step, left))
                if not data:
                    break
                outputfile.write(data)
                if left is not None:
                    left -= len(data)
                if args.rate:
                    time.sleep(0.1)
        except (BrokenPipeError, ConnectionResetError):
            pass  # the client stopped reading (a paused or cancelled download)


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8086)
    p.add_argument("--rate", type=int, default=0)
    args = p.parse_args()
    handler = functools.partial(Handler, directory=os.path.dirname(os.path.abspath(__file__)))
    http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler).serve_forever()
