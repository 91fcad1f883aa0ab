#!/usr/bin/env python3
"""Stand-in for the update service behind UpdateContext.UpdateServiceUri, which can't be had here.

It serves one release folder (a copy of the .app bundle's contents):
  GET /update/GetLastestVersionFiles/{productId}/{alias}  the UpdateInformation JSON of the folder
  GET /files/Contents/...                                  the folder's files
The app reaches it unchanged through http_proxy=http://127.0.0.1:PORT, so the host it names
needs no address here: an https request comes as CONNECT, and the stand-in answers it over TLS
with a self-signed certificate for that host, made at start and written to CERTIFICATE for the
client to trust (Mono's `cert-sync --user CERTIFICATE`).

usage: server.py RELEASE_FOLDER PORT CERTIFICATE
"""
import base64
import hashlib
import json
import os
import ssl
import subprocess
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

FOLDER = os.path.realpath(sys.argv[1])
PORT = int(sys.argv[2])
HOST = "update-service.example"


def information(base_url):
    """Each file's name relative to the folder, its MD5 as LocalFile.ComputeHash makes it, its length."""
    items = []
    for directory, _, files in os.walk(FOLDER):
        for name in sorted(files):
            path = os.path.join(directory, name)
            with open(path, "rb") as f:
                data = f.read()
            items.append({
                "FileName": "/" + os.path.relpath(path, FOLDER).replace(os.sep, "/"),
                "MD5": base64.b64encode(hashlib.md5(data).digest()).decode(),
                "Length": len(data),
            })
    return {"DownloadUrl": base_url, "BaseDirectory": "/files", "Items": items}


def tls_context(certificate):
    """A TLS server context with a new self-signed certificate for HOST, written to certificate."""
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    with tempfile.TemporaryDirectory() as folder:
        key = os.path.join(folder, "key.pem")
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2", "-keyout", key,
                        "-out", certificate, "-subj", "/CN=" + HOST, "-addext", "subjectAltName=DNS:" + HOST],
                       check=True, capture_output=True)
        context.load_cert_chain(certificate, key)
    return context


class Handler(BaseHTTPRequestHandler):
    scheme = "http"

    def do_CONNECT(self):
        """The tunnel an https request opens through the proxy: its requests come over TLS."""
        self.send_response(200, "Connection established")
        self.end_headers()
        self.connection = TLS.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.scheme = "https"
        self.close_connection = False

    def do_GET(self):
        url = urlsplit(self.path)
        path = unquote(url.path)
        if path.startswith("/update/GetLastestVersionFiles/"):
            host = url.netloc or self.headers.get("Host", "127.0.0.1:%d" % PORT)
            return self.reply(200, json.dumps(information(self.scheme + "://" + host)).encode(), "application/json")
        if path.startswith("/files/"):
            file = os.path.join(FOLDER, path[len("/files/"):])
            if os.path.isfile(file):
                with open(file, "rb") as f:
                    return self.reply(200, f.read(), "application/octet-stream")
        self.reply(404, b"not found", "text/plain")

    def reply(self, status, body, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)
        self.wfile.flush()


if __name__ == "__main__":
    TLS = tls_context(sys.argv[3])
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
