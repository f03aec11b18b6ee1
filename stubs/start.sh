#!/usr/bin/env bash
# Starts the stand-in servers (stubs/StandIns), then the back end with every setting pointing at them
# on this machine; the back end takes its secrets from the Secrets Manager stand-in. Ctrl+C stops both.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
data=${TALRINEX_STAND_IN_DATA:-${TMPDIR:-/tmp}/talrinex-stand-ins}

dotnet build "$root/TalriNex.slnx" --nologo -v q

export AWS_SES_SMTP_USERNAME=ses-stand-in-user AWS_SES_SMTP_PASSWORD=ses-stand-in-password
rm -f "$data/smtp-certificate.pem"
dotnet "$root/stubs/StandIns/bin/Debug/net10.0/StandIns.dll" --DataDirectory "$data" &
stand_ins=$!
trap 'kill $stand_ins ${back_end:-} 2>/dev/null' EXIT INT TERM
until [ -f "$data/smtp-certificate.pem" ] && (exec 3<>/dev/tcp/127.0.0.1/14380) 2>/dev/null; do sleep 0.2; done

export AWS_ENDPOINT_URL_SECRETS_MANAGER=http://127.0.0.1:14380
export HTTP_PROXY=http://127.0.0.1:14380
export ConnectionStrings__RENVILOR="Server=127.0.0.1,14330;Database=RENVILOR;User ID=talrinex;Password=stand-in;Encrypt=False"
export AWS_SES_SMTP_HOST=localhost AWS_SES_SMTP_PORT=14587
export SSL_CERT_FILE="$data/smtp-certificate.pem"
# SecureHelperService reads its keys from the environment: the AES_KEY and AES_IV of stubs/StandIns/secrets.json.
export AES_KEY=0123456789abcdef0123456789abcdef AES_IV=abcdef9876543210

cd "$root/src"
dotnet bin/Debug/net10.0/TalriNex.dll --urls "${TALRINEX_URLS:-http://127.0.0.1:5080}" &
back_end=$!
wait $back_end
