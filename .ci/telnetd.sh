#!/usr/bin/env bash
# Loopback telnetd for the Telnet tests: 127.0.0.1:2323 (inetutils telnetd under socat), user selvotiatest
# (same user and password as .ci/sshd.sh; making it twice is harmless). Nothing is done if the port listens.
set -e
DIR=/tmp/selvotia-telnet
USER_NAME=selvotiatest
USER_PASS=selvotia-test-pw
PORT=2323

listening() { (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; }
if listening && [ -f $DIR/user ]; then exit 0; fi

if [ ! -x /usr/sbin/telnetd ] || ! command -v socat >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq inetutils-telnetd socat >/dev/null
fi

id $USER_NAME >/dev/null 2>&1 || useradd -m -s /bin/bash $USER_NAME
echo "$USER_NAME:$USER_PASS" | chpasswd

mkdir -p $DIR
chmod 755 $DIR
echo "$USER_NAME" > $DIR/user
echo "$USER_PASS" > $DIR/password

if ! listening; then
    setsid socat TCP-LISTEN:$PORT,bind=127.0.0.1,reuseaddr,fork EXEC:"/usr/sbin/telnetd -h",nofork \
        </dev/null >$DIR/socat.log 2>&1 &
    echo $! > $DIR/socat.pid
fi
for i in $(seq 1 50); do listening && exit 0; sleep 0.1; done
echo "telnetd did not start" >&2
exit 1
