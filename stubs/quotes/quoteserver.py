#!/usr/bin/env python3
"""Stand-in for the outside stock quote server that Money Manager asks for prices.

Usage: python3 quoteserver.py PORT PRICES_FILE

It listens on 127.0.0.1:PORT and answers a request such as /d/quotes.csv?s=MSFT&f=... with one
CSV line whose second field is the symbol's price, read from PRICES_FILE (lines of SYMBOL,PRICE;
the file is read again on every request, so the user can edit it). An unknown symbol gets the
price 0.00, which the program takes as no price.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse


def read_prices(path):
    prices = {}
    with open(path) as f:
        for line in f:
            parts = line.strip().split(",")
            if len(parts) == 2:
                prices[parts[0].strip().upper()] = float(parts[1])
    return prices


class QuoteHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        symbol = parse_qs(urlparse(self.path).query).get("s", [""])[0].upper()
        price = read_prices(self.server.prices_file).get(symbol, 0.0)
        body = '"%s",%.2f,"N/A","N/A",N/A,N/A,N/A,N/A,N/A\r\n' % (symbol, price)
        data = body.encode("ascii")
        self.send_response(200)
        self.send_header("Content-Type", "text/csv")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), QuoteHandler)
    server.prices_file = sys.argv[2]
    server.serve_forever()
