# Replaces the game's save server, which can't be had. It answers the POST of MainCanvas.saveGameNet:
# the line TUFile.getPostHed builds ("id=..&pass=..&apl=..&cmd=..&prm=..\n", Shift-JIS) and the save bytes
# after it. It checks the ID and password against FOLDER/accounts (one "id password" a line), stores the save
# of cmd=save as FOLDER/<id>.sav, and replies with a Shift-JIS message, which saveGameNet_read_close shows.
# Start: python3 stubs/server.py PORT FOLDER    (the game finds it through PROGRAM_SERVER=http://127.0.0.1:PORT/)
import http.server
import os
import sys


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        head, _, save = body.partition(b"\n")
        f = dict(p.split(b"=", 1) for p in head.split(b"&") if b"=" in p)
        accounts = {}
        if os.path.exists(os.path.join(folder, "accounts")):
            with open(os.path.join(folder, "accounts"), "rb") as a:
                accounts = dict(l.split() for l in a if len(l.split()) == 2)
        if f.get(b"id", b"") not in accounts or accounts[f[b"id"]] != f.get(b"pass"):
            reply = "IDかパスワードが違います"
        elif f.get(b"cmd") == b"save":
            with open(os.path.join(folder, os.path.basename(f[b"id"].decode("cp932")) + ".sav"), "wb") as s:
                s.write(save)
            reply = "サーバーに保存しました"
        else:
            reply = "知らない命令です"
        b = reply.encode("cp932")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=Shift_JIS")
        self.send_header("Content-Length", str(len(b)))
        self.end_headers()
        self.wfile.write(b)


folder = sys.argv[2]
os.makedirs(folder, exist_ok=True)
http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
