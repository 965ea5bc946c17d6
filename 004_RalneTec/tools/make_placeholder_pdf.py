#!/usr/bin/env python3
"""Writes a one-page placeholder PDF with one line of text.

Usage: python3 tools/make_placeholder_pdf.py [output.pdf] [title]
Defaults: src/manual.pdf next to this folder, title "ZendeNia manual — placeholder".
The page is A4 with the title in Helvetica (WinAnsi encoding, so the title must be made of
Windows-1252 characters). The output is the same on every run.
"""
import os
import sys


def pdf_string(text):
    # The font uses WinAnsiEncoding, which is Windows code page 1252.
    data = text.encode("cp1252")
    return b"(" + data.replace(b"\\", b"\\\\").replace(b"(", b"\\(").replace(b")", b"\\)") + b")"


def make_pdf(title):
    content = b"BT /F1 16 Tf 72 770 Td " + pdf_string(title) + b" Tj ET\n"
    objects = [
        b"<< /Type /Catalog /Pages 2 0 R >>",
        b"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        b"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] "
        b"/Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        b"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        b"<< /Length %d >>\nstream\n" % len(content) + content + b"endstream",
    ]
    out = bytearray(b"%PDF-1.4\n%\xe2\xe3\xcf\xd3\n")
    offsets = []
    for number, body in enumerate(objects, start=1):
        offsets.append(len(out))
        out += b"%d 0 obj\n" % number + body + b"\nendobj\n"
    xref = len(out)
    out += b"xref\n0 %d\n0000000000 65535 f \n" % (len(objects) + 1)
    for offset in offsets:
        out += b"%010d 00000 n \n" % offset
    out += b"trailer\n<< /Size %d /Root 1 0 R >>\nstartxref\n%d\n%%%%EOF\n" % (len(objects) + 1, xref)
    return bytes(out)


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    path = sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "..", "src", "manual.pdf")
    title = sys.argv[2] if len(sys.argv) > 2 else "ZendeNia manual \u2014 placeholder"
    with open(path, "wb") as f:
        f.write(make_pdf(title))
    print("wrote %s" % os.path.normpath(path))


if __name__ == "__main__":
    main()
