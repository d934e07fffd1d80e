#!/usr/bin/env python3
"""Stand-in for the DRAMEVAN backend (a server that can't be had here).

Serves what ApiClient and the update check call: the user check, product details v2, product
sync, production-order sync, carton and article log sync, client activity update and
register/rename, and the published version with its installer. Users, products, production
orders and the published version come from data.json; what is posted is kept in memory while it
runs and logged on stdout.

    python3 backend.py [--port 5080] [--data data.json] [--publish-version 9.0.0.0]
"""
import argparse
import json
import os
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))


class Backend:
    def __init__(self, data, published_version):
        self.data = data
        self.published_version = published_version or data["update"]["version"]
        self.lock = threading.Lock()
        self.cartons = {}      # QR -> carton, with the batch's PO_ID and SKU_No
        self.articles = []
        self.clients = {}      # site ID -> last activity

    def find_products(self, marketplace, field, value):
        return [p for p in self.data["products"]
                if p["Marketplace"].lower() == marketplace.lower() and p[field].lower() == value.lower()]

    def user_check(self, user, password):
        known = any(u["user"] == user and u["password"] == password for u in self.data["users"])
        return 200, "text/plain", "FOUND" if known else "NOT FOUND"

    def product_details(self, query):
        field = {"fnsku": "Fnsku", "modelnumber": "ModelNo"}.get(query.get("SearchType", [""])[0].lower())
        if field is None:
            return 400, "text/plain", "Unknown SearchType"
        found = self.find_products(query.get("Marketplace", [""])[0], field, query.get("SearchValue", [""])[0])
        return (200, "application/json", found[0]) if found else (404, "text/plain", "Not found")

    def product_sync(self, body):
        rows = []
        for pair in body.get("Products", []):
            rows += self.find_products(pair["Marketplace"], "ModelNo", pair["ModelNumber"])
        return 200, "application/json", {"Products": rows}

    def production_order_sync(self, body):
        skus = {s.upper() for s in body.get("Skus", [])}
        return 200, "application/json", [o for o in self.data["productionOrders"] if o["Sku"].upper() in skus]

    def carton_sync(self, body):
        po, sku = body.get("PO_ID", ""), body.get("SKU_No", "")
        with self.lock:
            for carton in body.get("cartons", []):
                self.cartons[carton["QR"]] = dict(carton, PO_ID=po, SKU_No=sku)
            total = sum(1 for c in self.cartons.values() if c["PO_ID"] == po and c["SKU_No"] == sku)
        return 200, "application/json", {"total_cartons_packed": total}

    def article_sync(self, body):
        with self.lock:
            self.articles += body.get("artciles", [])
            count = len(self.articles)
        return 200, "application/json", {"articles_kept": count}

    def client_update(self, body):
        with self.lock:
            self.clients[body.get("pcName", "")] = time.strftime("%Y-%m-%d %H:%M:%S")
        return 200, "application/json", {"clients": self.clients}

    def client_register(self, body):
        with self.lock:
            self.clients.pop(body.get("oldPcName") or "", None)
            self.clients[body.get("newPcName", "")] = time.strftime("%Y-%m-%d %H:%M:%S")
        return 200, "application/json", {"clients": self.clients}


class Handler(BaseHTTPRequestHandler):
    backend = None

    def do_GET(self):
        url = urlsplit(self.path)
        path = unquote(url.path)
        if path.startswith("/misarex/rest/auth/user/"):
            user, _, password = path[len("/misarex/rest/auth/user/"):].partition("/")
            self.reply(*self.backend.user_check(user, password))
        elif path == "/api/Product/details/v2":
            self.reply(*self.backend.product_details(parse_qs(url.query)))
        elif path == "/update/SoftwareVersion.txt":
            self.reply(200, "text/plain", self.backend.published_version)
        elif path == "/update/Publish/DRAMEVANSetup.exe":
            self.send_installer()
        else:
            self.reply(404, "text/plain", "Not found")

    def do_POST(self):
        body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        route = {
            "/api/Product/sync": self.backend.product_sync,
            "/api/ProductionOrders/sync": self.backend.production_order_sync,
            "/api/CartonVerificationLogs/sync": self.backend.carton_sync,
            "/api/ArticleVerificationLogs/sync": self.backend.article_sync,
            "/api/ClientActivity/update": self.backend.client_update,
            "/api/ClientActivity/register-client-pc": self.backend.client_register,
        }.get(urlsplit(self.path).path)
        if route is None:
            self.reply(404, "text/plain", "Not found")
        else:
            print("POST", self.path, json.dumps(body), flush=True)
            self.reply(*route(body))

    def send_installer(self):
        with open(os.path.join(HERE, self.backend.data["update"]["installer"]), "rb") as f:
            content = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(content)))
        self.end_headers()
        # Sent in pieces over about a second, so the download's progress can be seen.
        step = max(1, len(content) // 10)
        for start in range(0, len(content), step):
            self.wfile.write(content[start:start + step])
            self.wfile.flush()
            time.sleep(0.1)

    def reply(self, status, content_type, payload):
        content = (payload if isinstance(payload, str) else json.dumps(payload)).encode()
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(content)))
        self.end_headers()
        self.wfile.write(content)

    def log_message(self, fmt, *args):
        print(self.address_string(), fmt % args, flush=True)


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=5080)
    parser.add_argument("--data", default=os.path.join(HERE, "data.json"))
    parser.add_argument("--publish-version", help="publish this version instead of the data's")
    args = parser.parse_args()
    with open(args.data) as f:
        Handler.backend = Backend(json.load(f), args.publish_version)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print(f"DRAMEVAN backend stand-in on http://127.0.0.1:{args.port}/", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
