#!/usr/bin/env python3
"""Writes src/Resources1.resx from the strings that Resources1.Designer.cs documents, plus blank
placeholder bitmaps (src/Resources/*.png) for the image entries, and src/Controls/ComponentInstallationBlock.resx."""
import html, os, re, struct, zlib

here = os.path.dirname(os.path.abspath(__file__))
src = os.path.join(here, "..", "src")
designer = open(os.path.join(src, "Resources1.Designer.cs"), encoding="utf-8-sig").read()

def png(path, w=24, h=24):
    # A plain filled disc as the alpha mask; ImageCache recolours by alpha only.
    rows = b""
    for y in range(h):
        rows += b"\0"
        for x in range(w):
            inside = (x - w / 2 + .5) ** 2 + (y - h / 2 + .5) ** 2 <= (w / 2 - 3) ** 2
            rows += bytes((128, 128, 128, 255 if inside else 0))
    def chunk(t, d):
        return struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    data = b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 6, 0, 0, 0)) \
        + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b"")
    open(path, "wb").write(data)

HEAD = """<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="version"><value>2.0</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
  <assembly alias="System.Windows.Forms" name="System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" />
"""
FILEREF = '  <data name="{0}" type="System.Resources.ResXFileRef, System.Windows.Forms">\n    <value>{1};System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a</value>\n  </data>\n'

os.makedirs(os.path.join(src, "Resources"), exist_ok=True)
out = [HEAD]
pat = re.compile(r"/// <summary>\s*\n((?:\s*///.*\n)*?\s*///.*?)</summary>\s*\n\s*internal static (string|System\.Drawing\.Bitmap) (\w+) \{")
for m in pat.finditer(designer):
    doc, kind, name = m.groups()
    if kind == "string":
        text = "\n".join(l.strip()[3:].lstrip(" ") if l.strip().startswith("///") else l for l in doc.strip().splitlines())
        text = text.replace("///", "")
        mm = re.match(r"\s*Looks up a localized string similar to (.*)\.\s*$", text, re.S)
        value = html.unescape(mm.group(1)) if mm else ""
        if value.endswith("[rest of string was truncated]\""):
            value = value[: -len("[rest of string was truncated]\"")]
        out.append('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (name, html.escape(value, quote=False)))
    else:
        png(os.path.join(src, "Resources", name + ".png"))
        out.append(FILEREF.format(name, "Resources/" + name + ".png"))
out.append("</root>\n")
open(os.path.join(src, "Resources1.resx"), "w", encoding="utf-8").write("".join(out))

png(os.path.join(src, "Resources", "pbHelp.png"), 16, 16)
open(os.path.join(src, "Controls", "ComponentInstallationBlock.resx"), "w", encoding="utf-8").write(
    HEAD + FILEREF.format("pbHelp.Image", "../Resources/pbHelp.png") + "</root>\n")
