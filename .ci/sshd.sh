#!/usr/bin/env bash
# Loopback sshd for the Granados tests: 127.0.0.1:2222, user selvotiatest, keys in /tmp/selvotia-ssh.
set -e
DIR=/tmp/selvotia-ssh
USER_NAME=selvotiatest
USER_PASS=selvotia-test-pw
KEY_PASS=selvotia-key-pw
PORT=2222

# one more sshd per key exchange the client has, each allowing only that one (and one host key algorithm)
EXTRA="2223 diffie-hellman-group1-sha1 rsa-sha2-256
2224 diffie-hellman-group14-sha1 rsa-sha2-512
2225 ecdh-sha2-nistp256 ecdsa-sha2-nistp256
2226 curve25519-sha256@libssh.org ssh-ed25519"

listening() { (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; }
all_listening() {
    listening $PORT || return 1
    while read -r port kex hostkey; do listening $port || return 1; done <<< "$EXTRA"
}
if all_listening && [ -f $DIR/id_ecdsa.ppk ]; then exit 0; fi

if ! command -v sshd >/dev/null && [ ! -x /usr/sbin/sshd ]; then
    NEED_APT=1
fi
command -v puttygen >/dev/null || NEED_APT=1
if [ -n "$NEED_APT" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server putty-tools >/dev/null
fi

id $USER_NAME >/dev/null 2>&1 || useradd -m -s /bin/bash $USER_NAME
echo "$USER_NAME:$USER_PASS" | chpasswd

mkdir -p $DIR /run/sshd
chmod 755 $DIR
[ -f $DIR/host_ed25519 ] || ssh-keygen -q -t ed25519 -N '' -f $DIR/host_ed25519
[ -f $DIR/host_ecdsa ] || ssh-keygen -q -t ecdsa -b 256 -N '' -f $DIR/host_ecdsa
[ -f $DIR/host_rsa ] || ssh-keygen -q -t rsa -b 2048 -N '' -f $DIR/host_rsa
[ -f $DIR/id_ed25519 ] || ssh-keygen -q -t ed25519 -N '' -C selvotiatest-ed25519 -f $DIR/id_ed25519
[ -f $DIR/id_rsa ] || ssh-keygen -q -t rsa -b 2048 -m PEM -N "$KEY_PASS" -C selvotiatest-rsa -f $DIR/id_rsa
[ -f $DIR/id_ecdsa ] || ssh-keygen -q -t ecdsa -b 256 -N '' -C selvotiatest-ecdsa -f $DIR/id_ecdsa
if [ ! -f $DIR/id_ecdsa.ppk ]; then
    echo "$KEY_PASS" > $DIR/ppk-pass
    puttygen $DIR/id_ecdsa -O private -o $DIR/id_ecdsa.ppk --new-passphrase $DIR/ppk-pass
    rm $DIR/ppk-pass
fi
chmod 644 $DIR/id_ed25519 $DIR/id_rsa $DIR/id_ecdsa.ppk   # the tests run as any user
echo "$USER_NAME" > $DIR/user
echo "$USER_PASS" > $DIR/password
echo "$KEY_PASS" > $DIR/passphrase

HOME_DIR=$(getent passwd $USER_NAME | cut -d: -f6)
mkdir -p $HOME_DIR/.ssh
cat $DIR/id_ed25519.pub $DIR/id_rsa.pub $DIR/id_ecdsa.pub > $HOME_DIR/.ssh/authorized_keys
chown -R $USER_NAME: $HOME_DIR/.ssh
chmod 700 $HOME_DIR/.ssh
chmod 600 $HOME_DIR/.ssh/authorized_keys

cat > $DIR/sshd_config <<CONF
Port $PORT
ListenAddress 127.0.0.1
HostKey $DIR/host_ed25519
HostKey $DIR/host_ecdsa
HostKey $DIR/host_rsa
PidFile $DIR/sshd.pid
UsePAM yes
PasswordAuthentication yes
KbdInteractiveAuthentication yes
PubkeyAuthentication yes
AllowAgentForwarding yes
KexAlgorithms +diffie-hellman-group14-sha1,diffie-hellman-group1-sha1
RekeyLimit 256K
CONF

listening $PORT || /usr/sbin/sshd -f $DIR/sshd_config -E $DIR/sshd.log
while read -r port kex hostkey; do
    listening $port || /usr/sbin/sshd -f $DIR/sshd_config -E $DIR/sshd-$port.log -o Port=$port \
        -o PidFile=$DIR/sshd-$port.pid -o KexAlgorithms=$kex -o HostKeyAlgorithms=$hostkey
done <<< "$EXTRA"
for i in $(seq 1 50); do all_listening && exit 0; sleep 0.1; done
echo "sshd did not start" >&2
exit 1
