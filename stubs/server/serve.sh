#!/usr/bin/env bash
# Stand-in for the vendor's download server (not the real one): serves the folder files/ on
# localhost, HTTP on port 80 (python3 http.server), HTTPS on port 443 (the same, with the self-signed
# certificate for localhost in tls/, made for this stand-in; start puts it in the user's Mono trust
# store with cert-sync, which replaces what that store trusted) and FTP on port 21 (Debian's
# python3-pyftpdlib, anonymous read-only, plus the read-only user quaratix/quaratix for the logon option).
# "start" first builds what is not tracked: files/pub/ProductCatalog.zip from catalog/ProductCatalog/
# and each package sp<id>.exe beside its sp<id>.cva: the stand-in installer (installer/Installer.cs,
# compiled with mcs into package/setup.exe) with a zip of package/ appended; setup.exe also stands in
# for the program's own setup, files/pub/tool/QuaraTixDownloadManagerSetup.exe. The failsafe folder
# files/pub/caps-quaratix/quaratix links to files/pub/quaratix. "stop" ends what start began.
# Usage: stubs/server/serve.sh start|stop
set -euo pipefail
cd "$(dirname "$0")"
PIDS=.pids

case "${1:-}" in
start)
    if (echo >/dev/tcp/localhost/80) 2>/dev/null; then echo "localhost:80 is in use already" >&2; exit 1; fi
    if [ -d catalog/ProductCatalog ]; then
        rm -f files/pub/ProductCatalog.zip
        (cd catalog && python3 -m zipfile -c ../files/pub/ProductCatalog.zip ProductCatalog)
    fi
    mcs -nologo -r:System.IO.Compression.dll -r:System.IO.Compression.FileSystem.dll -out:package/setup.exe installer/Installer.cs
    mkdir -p files/pub/tool
    cp package/setup.exe files/pub/tool/QuaraTixDownloadManagerSetup.exe
    for cva in files/pub/quaratix/sp*.cva; do
        cp package/setup.exe "${cva%.cva}.exe"
        (cd package && python3 -c 'import os, sys, zipfile
with zipfile.ZipFile(sys.argv[1], "a") as z:
    for root, dirs, files in os.walk("."):
        for name in files: z.write(os.path.join(root, name))' "../${cva%.cva}.exe")
    done
    nohup python3 -m http.server 80 --bind localhost --directory files >http.log 2>&1 &
    echo $! >"$PIDS"
    cert-sync --quiet --user tls/cert.pem
    nohup python3 -c '
import functools, http.server, ssl
server = http.server.ThreadingHTTPServer(("localhost", 443), functools.partial(http.server.SimpleHTTPRequestHandler, directory="files"))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain("tls/cert.pem", "tls/key.pem")
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()' >https.log 2>&1 &
    echo $! >>"$PIDS"
    nohup /usr/bin/python3 -c '
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer
class Handler(FTPHandler):
    # answers SIZE in ASCII mode too, the mode FtpWebRequest asks it in
    def ftp_SIZE(self, path):
        self._current_type, mode = "i", self._current_type
        try:
            FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = mode
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_anonymous("files")
Handler.authorizer.add_user("quaratix", "quaratix", "files")
FTPServer(("localhost", 21), Handler).serve_forever()' >ftp.log 2>&1 &
    echo $! >>"$PIDS"
    for i in $(seq 50); do
        if (echo >/dev/tcp/localhost/80) 2>/dev/null && (echo >/dev/tcp/localhost/443) 2>/dev/null && (echo >/dev/tcp/localhost/21) 2>/dev/null; then
            echo "download server on http://localhost/, https://localhost/ and ftp://localhost/"; exit 0
        fi
        sleep 0.2
    done
    echo "the download server did not start (see stubs/server/http.log, ftp.log)" >&2; exit 1
    ;;
stop)
    [ -f "$PIDS" ] && kill $(cat "$PIDS") 2>/dev/null || true
    rm -f "$PIDS"
    ;;
*)
    echo "usage: $0 start|stop" >&2; exit 2
    ;;
esac
