#!/usr/bin/env bash
# Part of the session/log service stand-in: its TLS certificate for 127.0.0.1, made once per machine.
# It is bound to port 8771 for Mono's HttpListener (httpcfg, for this user) and made trusted on the
# machine (the system's CA folder; Debian's ca-certificates-mono copies it into Mono's store), so the
# program's https client accepts the stand-in. Needs root for the trust.
set -euo pipefail
crt=/usr/local/share/ca-certificates/visual-services-127.0.0.1.crt
if [ -e "$crt" ]; then
  print=$(openssl x509 -noout -fingerprint -sha1 -in "$crt" | sed 's/.*=//; s/://g')
  httpcfg -list 2>/dev/null | grep -q "Port: 8771 Thumbprint: $print" && exit 0
fi
dir=$(mktemp -d)
trap 'rm -rf "$dir"' EXIT
# Mono's TLS takes the key only when each of its numbers has its full length (about one key in
# thirty has a shorter one, and the listener then drops every connection), so such a key is made again.
for attempt in $(seq 20); do
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 \
    -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
  lengths=$(openssl rsa -in "$dir/key.pem" -traditional -outform DER 2>/dev/null | openssl asn1parse -inform DER |
    awk -F: '/INTEGER/ { printf "%d ", length($NF) }' || true)
  [ "$lengths" = "2 512 6 512 256 256 256 256 256 " ] && break
done
# Mono reads PKCS#12 files with the older ciphers only.
openssl pkcs12 -export -in "$dir/cert.pem" -inkey "$dir/key.pem" -out "$dir/cert.pfx" -passout pass:stand-in \
  -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
httpcfg -del -port 8771 >/dev/null 2>&1 || true
httpcfg -add -port 8771 -p12 "$dir/cert.pfx" -pwd stand-in
cp "$dir/cert.pem" "$crt"
update-ca-certificates >/dev/null
